/*
 * Fills new instances of T from CSV rows. When the first line holds column names, ReadNames binds
 * each column position to member metadata through the base class's name lookup. ReadObject then
 * walks a data row by position, converts each text value, and assigns it to the matching property
 * or field. Conversion failures and missing required values go into the AggregatedException rather
 * than being thrown, so one row can report several problems and still return a partly filled
 * object.
 */
using System;
using System.Reflection;

namespace Zenvatec.LINQtoCSV
{
    internal class FieldMapper_Reading<T> : FieldMapper<T> where T : new()
    {
        public FieldMapper_Reading(CsvFileDescription fileDescription, string fileName, bool writingFile) : base(fileDescription, fileName, writingFile) { }

        public void ReadNames(IDataRow row)
        {
            // Every header cell must match a known member name; an unknown name throws at once,
            // before any later columns are bound.
            for (int i = 0; i < row.Count; i++)
            {
                if (!m_NameToInfo.ContainsKey(row[i].Value))
                    throw new NameNotInTypeException(typeof(T).ToString(), row[i].Value, m_fileName);

                m_IndexToInfo[i] = m_NameToInfo[row[i].Value];

                if (m_fileDescription.EnforceCsvColumnAttribute && ! m_IndexToInfo[i].hasColumnAttribute)
                    throw new MissingCsvColumnAttributeException(typeof(T).ToString(), row[i].Value, m_fileName);
            }
        }


        public T ReadObject(IDataRow row, AggregatedException ae)
        {
            // A row wider than the mapped columns throws before any object is built; for example,
            // 4 mapped columns and a 5-field row throws here.
            if (row.Count > m_IndexToInfo.Length)
                throw new TooManyDataFieldsException(typeof(T).ToString(), row[0].LineNbr, m_fileName);

            T t = new T();

            TypeFieldInfo info;
            string rowValue;
            object objectValue;

            for (int i = 0; i < row.Count; i++)
            {
                info = m_IndexToInfo[i];

                // Index 0 marks a column with no member to populate, so its value is ignored.
                if (info.index == 0)
                    // not a valid property to be populated
                    continue;

                if (m_fileDescription.EnforceCsvColumnAttribute && ! info.hasColumnAttribute)
                    throw new TooManyNonCsvColumnDataFieldsException(typeof(T).ToString(), row[i].LineNbr, m_fileName);

                // int.MaxValue means the member gave no field index, so without a header row its
                // position cannot be known.
                if ((! m_fileDescription.FirstLineHasColumnNames) && info.index == int.MaxValue)
                    // first line did not have the column names and entity did not specify a value
                    // for its CsvColumn.FieldIndex attribute
                    throw new MissingFieldIndexException(typeof(T).ToString(), row[i].LineNbr, m_fileName);

                rowValue = row[i].Value;

                // A null value is accepted only for members that can be null; otherwise an error
                // is recorded and the member keeps its default.
                if (rowValue == null)
                {
                    if (! info.canBeNull)
                        ae.AddException(new MissingRequiredFieldException(typeof(T).ToString(), info.name, row[i].LineNbr, m_fileName));
                    continue;
                }

                try
                {
                    objectValue = null;

                    // A type converter is tried first, then a number parse method with the file's
                    // style and culture, and otherwise the raw string is assigned.
                    if (info.typeConverter != null)
                        objectValue = info.typeConverter.ConvertFromString(null, m_fileDescription.FileCultureInfo, rowValue);
                    else if (info.parseNumberMethod != null)
                        objectValue = info.parseNumberMethod.Invoke(info.fieldType, new object[] {rowValue, info.inputNumberStyle, m_fileDescription.FileCultureInfo});
                    else
                        // no conversion needed, string is assumed
                        objectValue = rowValue;

                    if (info.memberInfo is PropertyInfo)
                        ((PropertyInfo)info.memberInfo).SetValue(t, objectValue, null);
                    else
                        ((FieldInfo)info.memberInfo).SetValue(t, objectValue);
                }
                catch (Exception ex)
                {
                    // A parse method called through reflection wraps its error, so it is unwrapped
                    // here to let a FormatException be recognized.
                    if (ex is TargetInvocationException)
                        ex = ex.InnerException;

                    if (ex is FormatException)
                        ex = new WrongDataFormatException(typeof(T).ToString(), info.name, rowValue, row[i].LineNbr, m_fileName, ex);

                    ae.AddException(ex);
                }
            }

            // Mapped columns past the end of a short row count as missing fields.
            for (int i = row.Count; i < m_IndexToInfo.Length; i++)
            {
                info = m_IndexToInfo[i];

                if (info.index == 0)
                    // not a valid property to be populated
                    continue;

                // Only enforce mandatory field if we are not dealing with partial matches
                if (m_fileDescription.EnforceCsvColumnAttribute && !info.hasColumnAttribute)
                    continue;

                // The missing-field error carries the line number of the row's last field.
                if (! info.canBeNull)
                    ae.AddException(new MissingRequiredFieldException(typeof(T).ToString(), info.name, row[row.Count - 1].LineNbr, m_fileName));
            }

            return t;
        }
    }
}
