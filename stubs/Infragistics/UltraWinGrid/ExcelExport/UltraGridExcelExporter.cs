// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinGrid.ExcelExport): writes
// a grid's visible columns and data rows to an Excel workbook (.xlsx, through ClosedXML).
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;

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
            DataGridViewColumn[] columns = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToArray();
            using (var workbook = new XLWorkbook())
            {
                IXLWorksheet sheet = workbook.AddWorksheet("Sheet1");
                for (int c = 0; c < columns.Length; c++)
                {
                    sheet.Cell(1, c + 1).Value = columns[c].HeaderText;
                    sheet.Cell(1, c + 1).Style.Font.Bold = true;
                }
                int r = 2;
                foreach (DataGridViewRow gridRow in grid.BaseRows)
                {
                    var row = gridRow.Tag as UltraGridRow;
                    if (!gridRow.Visible || row == null || row.ListObject == null)
                    {
                        continue;
                    }
                    for (int c = 0; c < columns.Length; c++)
                    {
                        // Numbers, dates and flags keep their type unless the grid shows another text.
                        DataGridViewCell cell = gridRow.Cells[columns[c].Index];
                        string shown = Convert.ToString(cell.FormattedValue);
                        bool typed = cell.Value is IConvertible && !(cell.Value is string) && Convert.ToString(cell.Value) == shown;
                        sheet.Cell(r, c + 1).Value = typed ? cell.Value : shown;
                    }
                    r++;
                }
                // Saved through a stream, so that any file name (.xls too) takes the workbook.
                using (var stream = new FileStream(fileName, FileMode.Create))
                {
                    workbook.SaveAs(stream);
                }
            }
        }
    }
}
