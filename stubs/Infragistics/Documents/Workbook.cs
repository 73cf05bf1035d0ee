// Stand-in for the Infragistics document library (Infragistics.Documents.Excel): a workbook of
// worksheets whose cells take values, saved through NPOI as .xlsx (.xls in the binary format).
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Keeps worksheets, rows and cells in memory and writes them only when Save is called, through
    /// NPOI: a .xls name gives the binary format and any other name gives .xlsx, while rows and
    /// cells are made on first index and written in index order.
    /// </summary>
    public class Workbook
    {
        public Workbook()
        {
            Worksheets = new WorksheetCollection();
        }

        public WorksheetCollection Worksheets { get; private set; }

        /// <summary>Writes the worksheets' cells: numbers, dates and flags as such, the rest as text.</summary>
        public void Save(string fileName)
        {
            IWorkbook workbook = string.Equals(Path.GetExtension(fileName), ".xls", StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ICellStyle dateStyle = workbook.CreateCellStyle();
            dateStyle.DataFormat = workbook.CreateDataFormat().GetFormat("yyyy-mm-dd hh:mm:ss");
            foreach (Worksheet worksheet in Worksheets)
            {
                ISheet sheet = workbook.CreateSheet(worksheet.Name);
                foreach (KeyValuePair<int, WorksheetRow> row in worksheet.Rows.Items)
                {
                    IRow sheetRow = sheet.CreateRow(row.Key);
                    foreach (KeyValuePair<int, WorksheetCell> cell in row.Value.Cells.Items)
                    {
                        ICell sheetCell = sheetRow.CreateCell(cell.Key);
                        object value = cell.Value.Value;
                        if (value == null) continue;
                        if (value is DateTime)
                        {
                            sheetCell.SetCellValue((DateTime)value);
                            sheetCell.CellStyle = dateStyle;
                        }
                        else if (value is bool) sheetCell.SetCellValue((bool)value);
                        else if (!(value is Enum) && Convert.GetTypeCode(value) >= TypeCode.SByte && Convert.GetTypeCode(value) <= TypeCode.Decimal) sheetCell.SetCellValue(Convert.ToDouble(value));
                        else sheetCell.SetCellValue(Convert.ToString(value));
                    }
                }
            }
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                workbook.Write(stream);
            }
        }
    }

    public class WorksheetCollection : List<Worksheet>
    {
        public Worksheet Add(string name)
        {
            var worksheet = new Worksheet(name);
            Add(worksheet);
            return worksheet;
        }
    }

    public class Worksheet
    {
        internal Worksheet(string name)
        {
            Name = name;
            Rows = new WorksheetRowCollection();
        }

        public string Name { get; private set; }

        public WorksheetRowCollection Rows { get; private set; }
    }

    public class WorksheetRowCollection
    {
        internal readonly SortedDictionary<int, WorksheetRow> Items = new SortedDictionary<int, WorksheetRow>();

        public WorksheetRow this[int index]
        {
            get
            {
                WorksheetRow row;
                if (!Items.TryGetValue(index, out row)) Items[index] = row = new WorksheetRow();
                return row;
            }
        }
    }

    public class WorksheetRow
    {
        internal WorksheetRow()
        {
            Cells = new WorksheetCellCollection();
        }

        public WorksheetCellCollection Cells { get; private set; }
    }

    public class WorksheetCellCollection
    {
        internal readonly SortedDictionary<int, WorksheetCell> Items = new SortedDictionary<int, WorksheetCell>();

        public WorksheetCell this[int index]
        {
            get
            {
                WorksheetCell cell;
                if (!Items.TryGetValue(index, out cell)) Items[index] = cell = new WorksheetCell();
                return cell;
            }
        }
    }

    public class WorksheetCell
    {
        public object Value { get; set; }
    }
}
