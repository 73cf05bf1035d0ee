// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinGrid.ExcelExport): writes
// a grid's visible columns and data rows to an Excel workbook through NPOI: an .xls file in the binary
// format, any other name as .xlsx.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
    public class UltraGridExcelExporter
    {
        /// <summary>
        /// One sheet: a header row of the visible columns' captions, then one row per visible data
        /// row, in the grid's order, with the values as the grid shows them.
        /// </summary>
        public void Export(UltraGrid grid, string fileName)
        {
            IWorkbook workbook = string.Equals(Path.GetExtension(fileName), ".xls", StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            ICellStyle headerStyle = workbook.CreateCellStyle();
            IFont bold = workbook.CreateFont();
            bold.Boldweight = (short)FontBoldWeight.Bold;
            headerStyle.SetFont(bold);
            ICellStyle dateStyle = workbook.CreateCellStyle();
            dateStyle.DataFormat = workbook.CreateDataFormat().GetFormat("yyyy-mm-dd hh:mm:ss");

            DataGridViewColumn[] columns = grid.View.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToArray();
            IRow header = sheet.CreateRow(0);
            for (int c = 0; c < columns.Length; c++)
            {
                ICell cell = header.CreateCell(c);
                cell.SetCellValue(columns[c].HeaderText);
                cell.CellStyle = headerStyle;
            }
            foreach (DataGridViewRow gridRow in grid.View.Rows)
            {
                var row = gridRow.Tag as UltraGridRow;
                if (!gridRow.Visible || row == null || row.ListObject == null)
                {
                    continue;
                }
                IRow sheetRow = sheet.CreateRow(sheet.LastRowNum + 1);
                for (int c = 0; c < columns.Length; c++)
                {
                    DataGridViewCell gridCell = gridRow.Cells[columns[c].Index];
                    object value = gridCell.Value;
                    string shown = Convert.ToString(gridCell.FormattedValue);
                    ICell cell = sheetRow.CreateCell(c);
                    // Numbers, dates and flags keep their type unless the grid shows another text.
                    if (value is DateTime)
                    {
                        cell.SetCellValue((DateTime)value);
                        cell.CellStyle = dateStyle;
                    }
                    else if (value is bool)
                    {
                        cell.SetCellValue((bool)value);
                    }
                    else if (!(value is Enum) && Convert.GetTypeCode(value) >= TypeCode.SByte && Convert.GetTypeCode(value) <= TypeCode.Decimal && Convert.ToString(value) == shown)
                    {
                        cell.SetCellValue(Convert.ToDouble(value));
                    }
                    else
                    {
                        cell.SetCellValue(shown);
                    }
                }
            }
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                workbook.Write(stream);
            }
        }
    }
}
