/*
 * Exception types for problems of a CSV file or of the type it is read into; each builds its
 * message from the type name and file name and, where given, the line number, field name or field
 * value. All the others derive from LINQtoCSVException, so one catch of that type takes any of
 * them. AggregatedException holds a list of other exceptions, so that several data errors of one
 * file can be reported together.
 */
using System;
using System.Collections.Generic;

namespace Zenvatec.LINQtoCSV
{
    /// <summary>
    /// A problem of a CSV file or of the type it is read into.
    /// </summary>
    public class LINQtoCSVException : Exception
    {
        public LINQtoCSVException(string message) : base(message) { }

        public LINQtoCSVException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Collects the data errors of a file so that reading can go on past them.
    /// </summary>
    public class AggregatedException : LINQtoCSVException
    {
        public AggregatedException(string typeName, string fileName)
            : base(string.Format("There were errors reading {0} into {1}.", fileName, typeName))
        {
            // The list is made here, so AddException never meets a null list, and an aggregate
            // that got no errors has an empty list.
            InnerExceptionsList = new List<Exception>();
        }

        /// <summary>
        /// The private setter keeps callers from replacing the list, though they can still add to
        /// or remove from it.
        /// </summary>
        public List<Exception> InnerExceptionsList { get; private set; }

        /// <summary>
        /// Appends as given, with no check: duplicates and null entries are kept.
        /// </summary>
        public void AddException(Exception exception)
        {
            InnerExceptionsList.Add(exception);
        }
    }

    public class NameNotInTypeException : LINQtoCSVException
    {
        public NameNotInTypeException(string typeName, string fieldName, string fileName)
            : base(string.Format("The header of {0} names the column \"{1}\", which {2} does not have.", fileName, fieldName, typeName)) { }
    }

    public class MissingCsvColumnAttributeException : LINQtoCSVException
    {
        public MissingCsvColumnAttributeException(string typeName, string fieldName, string fileName)
            : base(string.Format("The header of {0} names \"{1}\" of {2}, which has no CsvColumn attribute.", fileName, fieldName, typeName)) { }
    }

    public class TooManyDataFieldsException : LINQtoCSVException
    {
        public TooManyDataFieldsException(string typeName, int lineNbr, string fileName)
            : base(string.Format("Line {0} of {1} has more fields than {2} has columns.", lineNbr, fileName, typeName)) { }
    }

    public class TooManyNonCsvColumnDataFieldsException : LINQtoCSVException
    {
        public TooManyNonCsvColumnDataFieldsException(string typeName, int lineNbr, string fileName)
            : base(string.Format("Line {0} of {1} has a field for a member of {2} without a CsvColumn attribute.", lineNbr, fileName, typeName)) { }
    }

    public class MissingFieldIndexException : LINQtoCSVException
    {
        public MissingFieldIndexException(string typeName, int lineNbr, string fileName)
            : base(string.Format("{1} has no header line, and a member of {2} that line {0} fills has no FieldIndex.", lineNbr, fileName, typeName)) { }
    }

    public class MissingRequiredFieldException : LINQtoCSVException
    {
        public MissingRequiredFieldException(string typeName, string fieldName, int lineNbr, string fileName)
            : base(string.Format("Line {0} of {1} has no value for \"{2}\", which {3} requires.", lineNbr, fileName, fieldName, typeName)) { }
    }

    public class WrongDataFormatException : LINQtoCSVException
    {
        public WrongDataFormatException(string typeName, string fieldName, string fieldValue, int lineNbr, string fileName, Exception innerException)
            : base(string.Format("Line {0} of {1}: \"{2}\" is not a valid value of \"{3}\" of {4}.", lineNbr, fileName, fieldValue, fieldName, typeName), innerException) { }
    }
}
