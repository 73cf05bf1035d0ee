// Stand-in for the ExcelDataReader.DataSet package (not served by the registry): AsDataSet and its
// configuration, the members that 001's ExcelUtilities calls, over ExcelDataReader 3.6.0's reader.
using System;
using System.Data;

namespace ExcelDataReader
{
    /// <summary>
    /// How AsDataSet builds the tables of a workbook.
    /// </summary>
    public class ExcelDataSetConfiguration
    {
        /// <summary>
        /// Gives the configuration of each sheet's table; called with the reader at that sheet.
        /// </summary>
        public Func<IExcelDataReader, ExcelDataTableConfiguration> ConfigureDataTable { get; set; }
    }

    /// <summary>
    /// How AsDataSet builds one sheet's table.
    /// </summary>
    public class ExcelDataTableConfiguration
    {
        /// <summary>
        /// The first row gives the column names instead of a data row.
        /// </summary>
        public bool UseHeaderRow { get; set; }
    }

    public static class ExcelDataReaderExtensions
    {
        /// <summary>
        /// Reads every sheet into a table named after it. Columns are named Column0, Column1, ...
        /// or from the header row (an empty or repeated header keeps the ColumnN name); empty
        /// cells are DBNull.
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader reader, ExcelDataSetConfiguration configuration)
        {
            DataSet dataSet = new DataSet();
            do
            {
                ExcelDataTableConfiguration tableConfiguration = configuration?.ConfigureDataTable?.Invoke(reader) ?? new ExcelDataTableConfiguration();
                DataTable table = new DataTable(reader.Name);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    table.Columns.Add("Column" + i, typeof(object));
                }

                bool isHeaderRow = tableConfiguration.UseHeaderRow;
                while (reader.Read())
                {
                    if (isHeaderRow)
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            string name = Convert.ToString(reader.GetValue(i));
                            if (!string.IsNullOrEmpty(name) && !table.Columns.Contains(name))
                            {
                                table.Columns[i].ColumnName = name;
                            }
                        }
                        isHeaderRow = false;
                        continue;
                    }

                    DataRow row = table.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row[i] = reader.GetValue(i) ?? DBNull.Value;
                    }
                    table.Rows.Add(row);
                }
                dataSet.Tables.Add(table);
            }
            while (reader.NextResult());

            return dataSet;
        }
    }
}
