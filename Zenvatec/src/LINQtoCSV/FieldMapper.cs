/*
 * Builds, for one file and one direction, the table of T's public members that CSV columns map to.
 * The constructor keeps fields and the non-indexer properties usable in that direction, applies
 * any CsvColumn settings, chooses how text will be converted for non-string members and stores
 * each member by column name. The same members ordered by FieldIndex give the table used by
 * position. Members without CsvColumn keep index int.MaxValue and so sort after every numbered
 * one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Zenvatec.LINQtoCSV
{
    /// <summary>
    /// Maps the CSV columns to the public fields and properties of T: by name through the header
    /// line, or by position (CsvColumn FieldIndex order) when there is none.
    /// </summary>
    internal class FieldMapper<T>
    {
        /// <summary>
        /// One member that takes a column, and how its text is converted.
        /// </summary>
        protected class TypeFieldInfo
        {
            public bool canBeNull = true;
            public Type fieldType;
            public bool hasColumnAttribute;
            public int index = int.MaxValue;
            public NumberStyles inputNumberStyle = NumberStyles.Any;
            public MemberInfo memberInfo;
            public string name;
            /// <summary>
            /// The value type's Parse(string, NumberStyles, IFormatProvider), such as int.Parse;
            /// null for types without that overload, which use typeConverter instead.
            /// </summary>
            public MethodInfo parseNumberMethod;
            public TypeConverter typeConverter;
        }

        protected CsvFileDescription m_fileDescription;
        protected string m_fileName;
        protected TypeFieldInfo[] m_IndexToInfo;
        protected Dictionary<string, TypeFieldInfo> m_NameToInfo = new Dictionary<string, TypeFieldInfo>();

        /// <summary>
        /// Reading needs writable members, writing readable ones; others are left out.
        /// </summary>
        public FieldMapper(CsvFileDescription fileDescription, string fileName, bool writingFile)
        {
            m_fileDescription = fileDescription;
            m_fileName = fileName;

            foreach (MemberInfo memberInfo in typeof(T).GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                PropertyInfo property = memberInfo as PropertyInfo;
                FieldInfo field = memberInfo as FieldInfo;
                // Fields pass whatever their modifiers; indexers are skipped because they take
                // arguments, and a property needs a getter when writing and a setter when reading.
                if (field == null && (property == null || property.GetIndexParameters().Length > 0 || !(writingFile ? property.CanRead : property.CanWrite)))
                {
                    continue;
                }

                TypeFieldInfo info = new TypeFieldInfo { memberInfo = memberInfo, name = memberInfo.Name };
                info.fieldType = field != null ? field.FieldType : property.PropertyType;

                CsvColumnAttribute column = (CsvColumnAttribute)Attribute.GetCustomAttribute(memberInfo, typeof(CsvColumnAttribute));
                if (column != null)
                {
                    info.hasColumnAttribute = true;
                    // A CsvColumn without a Name keeps the member's own name as its column name.
                    info.name = column.Name ?? info.name;
                    info.index = column.FieldIndex;
                    info.canBeNull = column.CanBeNull;
                    info.inputNumberStyle = column.NumberStyle;
                }

                if (info.fieldType != typeof(string))
                {
                    // A nullable member uses its underlying type's Parse, so int? finds int.Parse;
                    // DateTime has no such overload and falls back to a TypeConverter for the
                    // member's declared type.
                    Type valueType = Nullable.GetUnderlyingType(info.fieldType) ?? info.fieldType;
                    info.parseNumberMethod = valueType.GetMethod("Parse", new[] { typeof(string), typeof(NumberStyles), typeof(IFormatProvider) });
                    if (info.parseNumberMethod == null)
                    {
                        info.typeConverter = TypeDescriptor.GetConverter(info.fieldType);
                    }
                }

                // Assigning through the indexer means a later member with the same column name
                // replaces the earlier one.
                m_NameToInfo[info.name] = info;
            }

            // For example, members marked with indexes 2 and 1 plus two unmarked members come out
            // as 1, 2, then the two unmarked ones.
            m_IndexToInfo = m_NameToInfo.Values.OrderBy(info => info.index).ToArray();
        }
    }
}
