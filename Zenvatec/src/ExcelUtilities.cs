using System;
using ExcelDataReader;
using System.IO;
using System.Data;

namespace Zenvatec
{
    public class ExcelUtilities
    {
        /// <summary>
        /// Imports an excel file to a dataset.
        /// </summary>
        /// <param name="filename">The path to the excel file.</param>
        /// <param name="hasHeaders">A flag indicating whether the excel file has a header record.</param>
        public static DataSet ImportFromExcel( string filename, bool hasHeaders )
        {
            FileInfo fileInfo = new FileInfo( filename );

            using( FileStream stream = new FileStream( filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
            {
                IExcelDataReader reader = null;

                // Only .xls and .xlsx are read, compared without case; any other extension returns
                // null rather than throwing.
                if( string.Equals( fileInfo.Extension, ".xls", StringComparison.OrdinalIgnoreCase ) )
                    reader = ExcelReaderFactory.CreateBinaryReader( stream );
                else if( string.Equals( fileInfo.Extension, ".xlsx", StringComparison.OrdinalIgnoreCase ) )
                    reader = ExcelReaderFactory.CreateOpenXmlReader( stream );

                if( reader == null )
                    return null;

                // With headers, the first row becomes the column names instead of a data row.
                return reader.AsDataSet( new ExcelDataSetConfiguration { ConfigureDataTable = _ => new ExcelDataTableConfiguration { UseHeaderRow = hasHeaders } } );
            }
        }
    }
}
