using System;
using System.Globalization;

namespace Zenvatec.LINQtoCSV
{
    /// <summary>
    /// Marks a field or property that takes a CSV column: its column name, its position when the
    /// file has no header line (from 1), whether it may be empty and how numbers are written.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CsvColumnAttribute : Attribute
    {
        public CsvColumnAttribute()
        {
            FieldIndex = int.MaxValue;
            CanBeNull = true;
            NumberStyle = NumberStyles.Any;
        }

        public bool CanBeNull { get; set; }

        public int FieldIndex { get; set; }

        public string Name { get; set; }

        public NumberStyles NumberStyle { get; set; }
    }
}
