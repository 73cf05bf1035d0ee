// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinGrid): the grid's rows and
// cells, each over a row or cell of the DataGridView.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public class RowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly List<UltraGridRow> rows = new List<UltraGridRow>();

        public int Count
        {
            get { return rows.Count; }
        }

        public UltraGridRow this[int index]
        {
            get { return rows[index]; }
        }

        public IEnumerator<UltraGridRow> GetEnumerator()
        {
            return rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void Add(UltraGridRow row)
        {
            rows.Add(row);
        }

        internal void Clear()
        {
            rows.Clear();
        }
    }

    /// <summary>
    /// A row of the grid: one item of the data source, or (UltraGridGroupByRow) a group of them.
    /// </summary>
    public class UltraGridRow
    {
        internal UltraGridRow(UltraGrid grid, object listObject)
        {
            Grid = grid;
            ListObject = listObject;
            Cells = new CellsCollection(this);
        }

        /// <summary>
        /// The rows under a group-by row; empty for a data row.
        /// </summary>
        public List<UltraGridChildBand> ChildBands { get; private set; } = new List<UltraGridChildBand>();

        public CellsCollection Cells { get; protected set; }

        public bool Hidden
        {
            get { return !GridRow.Visible; }
            set { GridRow.Visible = !value; }
        }

        public object ListObject { get; private set; }

        public bool Selected
        {
            get { return GridRow.Selected; }
            set { GridRow.Selected = value; }
        }

        internal UltraGrid Grid { get; private set; }

        internal DataGridViewRow GridRow { get; set; }

        public void Activate()
        {
            Grid.ActiveRow = this;
        }
    }

    public class UltraGridGroupByRow : UltraGridRow
    {
        internal UltraGridGroupByRow(UltraGrid grid, UltraGridColumn column, object value)
            : base(grid, null)
        {
            Cells = null;
            Column = column;
            Value = value;
            ChildBands.Add(new UltraGridChildBand());
        }

        public UltraGridColumn Column { get; private set; }

        public object Value { get; private set; }
    }

    public class UltraGridChildBand
    {
        public RowsCollection Rows { get; private set; } = new RowsCollection();
    }

    public class CellsCollection : IEnumerable<UltraGridCell>
    {
        private readonly Dictionary<UltraGridColumn, UltraGridCell> cells = new Dictionary<UltraGridColumn, UltraGridCell>();
        private readonly UltraGridRow row;

        internal CellsCollection(UltraGridRow row)
        {
            this.row = row;
        }

        public UltraGridCell this[int index]
        {
            get { return this[row.Grid.DisplayLayout.Bands[0].Columns[index]]; }
        }

        public UltraGridCell this[string key]
        {
            get { return this[row.Grid.DisplayLayout.Bands[0].Columns[key]]; }
        }

        public IEnumerator<UltraGridCell> GetEnumerator()
        {
            foreach (UltraGridColumn column in row.Grid.DisplayLayout.Bands[0].Columns)
            {
                yield return this[column];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal UltraGridCell this[UltraGridColumn column]
        {
            get
            {
                UltraGridCell cell;
                if (!cells.TryGetValue(column, out cell))
                {
                    cell = new UltraGridCell(row, column);
                    cells.Add(column, cell);
                }
                return cell;
            }
        }
    }

    public class UltraGridCell
    {
        private Activation activation;

        internal UltraGridCell(UltraGridRow row, UltraGridColumn column)
        {
            Row = row;
            Column = column;
            ButtonAppearance = new Appearance();
        }

        /// <summary>
        /// AllowEdit lets the cell be edited; ActivateOnly and NoEdit make it read-only; Disabled
        /// also greys it.
        /// </summary>
        public Activation Activation
        {
            get { return activation; }
            set
            {
                activation = value;
                GridCell.ReadOnly = value != Activation.AllowEdit;
                GridCell.Style.ForeColor = value == Activation.Disabled ? System.Drawing.SystemColors.GrayText : System.Drawing.Color.Empty;
            }
        }

        public Appearance ButtonAppearance { get; private set; }

        public UltraGridColumn Column { get; private set; }

        /// <summary>
        /// An editor for this cell alone, as the column's EditorComponent or ValueList is for all.
        /// </summary>
        public object EditorControl { get; set; }

        public UltraGridRow Row { get; private set; }

        public object Value
        {
            get { return GridCell.Value; }
        }

        /// <summary>
        /// Gives the cell a value as if the user had entered it: a bound cell writes it to its
        /// item, and the row is updated when it is left.
        /// </summary>
        public void SetValue(object value, bool storeInUndoStack)
        {
            GridCell.Value = value;
        }

        internal DataGridViewCell GridCell
        {
            get { return Row.GridRow.Cells[Column.GridColumn.Index]; }
        }
    }

    public class Selected
    {
        private readonly UltraGrid grid;

        internal Selected(UltraGrid grid)
        {
            this.grid = grid;
        }

        /// <summary>
        /// The selected data rows, in the grid's order.
        /// </summary>
        public RowsCollection Rows
        {
            get
            {
                var rows = new RowsCollection();
                foreach (DataGridViewRow gridRow in grid.View.Rows)
                {
                    var row = gridRow.Tag as UltraGridRow;
                    if (gridRow.Selected && row != null && row.ListObject != null)
                    {
                        rows.Add(row);
                    }
                }
                return rows;
            }
        }
    }
}
