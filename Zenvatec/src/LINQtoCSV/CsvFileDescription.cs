using System.Globalization;

namespace Zenvatec.LINQtoCSV
{
    /// <summary>
    /// How a CSV file is laid out and read.
    /// </summary>
    public class CsvFileDescription
    {
        public CsvFileDescription()
        {
            FirstLineHasColumnNames = true;
            FileCultureInfo = CultureInfo.CurrentCulture;
        }

        /// <summary>
        /// When set, only members marked with <see cref="CsvColumnAttribute"/> take data.
        /// </summary>
        public bool EnforceCsvColumnAttribute { get; set; }

        /// <summary>
        /// The culture that numbers and dates of the file are written in.
        /// </summary>
        public CultureInfo FileCultureInfo { get; set; }

        public bool FirstLineHasColumnNames { get; set; }
    }
}
