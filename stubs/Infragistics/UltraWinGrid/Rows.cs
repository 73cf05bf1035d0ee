// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinGrid): the grid's rows and
// cells, each over a row or cell of the DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public class RowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly List<UltraGridRow> rows = new List<UltraGridRow>();

        /// <summary>
        /// The rows, in an array of rows.
        /// </summary>
        public object[] All
        {
            get { return rows.ToArray(); }
        }

        public int Count
        {
            get { return rows.Count; }
        }

        /// <summary>
        /// The rows that no column filter filters out.
        /// </summary>
        public int FilteredInRowCount
        {
            get { return rows.Count(r => !r.IsFilteredOut); }
        }

        public UltraGridRow this[int index]
        {
            get { return rows[index]; }
        }

        public bool Contains(UltraGridRow row)
        {
            return rows.Contains(row);
        }

        public IEnumerator<UltraGridRow> GetEnumerator()
        {
            return rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Adds the row; the first collection that a row joins is its parent.
        /// </summary>
        internal void Add(UltraGridRow row)
        {
            rows.Add(row);
            if (row.ParentCollection == null)
            {
                row.ParentCollection = this;
            }
        }

        internal int IndexOf(UltraGridRow row)
        {
            return rows.IndexOf(row);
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
        private bool hidden;
        private bool filteredOut;

        internal UltraGridRow(UltraGrid grid, object listObject)
        {
            Grid = grid;
            ListObject = listObject;
            Cells = new CellsCollection(this);
        }

        /// <summary>
        /// Whether the row is the active row; setting true activates it.
        /// </summary>
        public bool Activated
        {
            get { return Grid.ActiveRow == this; }
            set
            {
                if (value)
                {
                    Activate();
                }
            }
        }

        /// <summary>
        /// The rows under a group-by row; empty for a data row.
        /// </summary>
        public List<UltraGridChildBand> ChildBands { get; private set; } = new List<UltraGridChildBand>();

        public CellsCollection Cells { get; protected set; }

        public bool Hidden
        {
            get { return hidden; }
            set { hidden = value; ShowOrHide(); }
        }

        /// <summary>
        /// The row's place in its rows collection.
        /// </summary>
        public int Index
        {
            get { return ParentCollection == null ? -1 : ParentCollection.IndexOf(this); }
        }

        /// <summary>
        /// The row of a new item that has not been updated yet, or the template add row.
        /// </summary>
        public bool IsAddRow
        {
            get { return IsNew || IsTemplateAddRow; }
        }

        public bool IsDataRow
        {
            get { return Cells != null; }
        }

        public bool IsFilteredOut
        {
            get { return filteredOut; }
            internal set { filteredOut = value; ShowOrHide(); }
        }

        /// <summary>
        /// The grid's empty row for a new item (the DataGridView's new row); it has no ListObject.
        /// </summary>
        public bool IsTemplateAddRow { get; internal set; }

        /// <summary>
        /// The template add row, which is unmodified as long as it is one (typing in it makes
        /// it a new item's row).
        /// </summary>
        public bool IsUnmodifiedTemplateAddRow
        {
            get { return IsTemplateAddRow; }
        }

        public object ListObject { get; private set; }

        public bool Selected
        {
            get { return GridRow.Selected; }
            set { GridRow.Selected = value; }
        }

        internal UltraGrid Grid { get; private set; }

        internal DataGridViewRow GridRow { get; set; }

        internal bool IsNew { get; set; }

        /// <summary>
        /// The item's values when its edit began, to put back when it is cancelled.
        /// </summary>
        internal Dictionary<PropertyDescriptor, object> Original { get; set; }

        internal RowsCollection ParentCollection { get; set; }

        public void Activate()
        {
            Grid.ActiveRow = this;
        }

        /// <summary>
        /// Deletes the row as the grid deletes selected rows (BeforeRowsDeleted, which by default
        /// asks the user); false when it was not deleted.
        /// </summary>
        public bool Delete()
        {
            return Grid.DeleteRows(new List<UltraGridRow> { this }, true);
        }

        /// <summary>
        /// Fits the row's height to its cells.
        /// </summary>
        public void PerformAutoSize()
        {
            if (GridRow != null && GridRow.Index >= 0 && GridRow.Visible)
            {
                Grid.View.AutoResizeRow(GridRow.Index);
            }
        }

        /// <summary>
        /// Commits the row's edits now (BeforeRowUpdate, which may refuse, then AfterRowUpdate).
        /// </summary>
        public bool Update()
        {
            return Grid.UpdateRowNow(this);
        }

        private void ShowOrHide()
        {
            if (GridRow != null)
            {
                bool visible = !hidden && !filteredOut;
                if (!visible && Grid.View.CurrentRow == GridRow)
                {
                    Grid.View.CurrentCell = null;
                }
                GridRow.Visible = visible;
            }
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

        /// <summary>
        /// Whether the cell is the active cell; setting true activates it, false ends its edit.
        /// </summary>
        public bool Activated
        {
            get { return Row.Grid.ActiveCell == this; }
            set
            {
                if (value)
                {
                    Activate();
                }
                else if (Activated)
                {
                    Row.Grid.View.EndEdit();
                }
            }
        }

        public Appearance ButtonAppearance { get; private set; }

        public UltraGridColumn Column { get; private set; }

        /// <summary>
        /// An editor for this cell alone, as the column's EditorComponent or ValueList is for all.
        /// </summary>
        public object EditorControl { get; set; }

        public UltraGridRow Row { get; private set; }

        /// <summary>
        /// The column's style, Edit for the default.
        /// </summary>
        public ColumnStyle StyleResolved
        {
            get { return Column.Style == ColumnStyle.Default ? ColumnStyle.Edit : Column.Style; }
        }

        public object Tag { get; set; }

        /// <summary>
        /// The text that the cell shows.
        /// </summary>
        public string Text
        {
            get { return Convert.ToString(GridCell.FormattedValue); }
        }

        /// <summary>
        /// The item's value of a bound cell (which a cell's edit changes only once it is
        /// committed), else the value given to the cell. Setting it is SetValue.
        /// </summary>
        public object Value
        {
            get { return Column.PropertyDescriptor != null && Row.ListObject != null ? Column.PropertyDescriptor.GetValue(Row.ListObject) : GridCell.Value; }
            set { SetValue(value, false); }
        }

        public void Activate()
        {
            Row.Grid.ActiveCell = this;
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
        public SelectedRowsCollection Rows
        {
            get
            {
                var rows = new SelectedRowsCollection();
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

    public class SelectedRowsCollection : RowsCollection
    {
        /// <summary>
        /// Selects the row.
        /// </summary>
        public new void Add(UltraGridRow row)
        {
            row.Selected = true;
            base.Add(row);
        }

        /// <summary>
        /// Selects the rows.
        /// </summary>
        public void AddRange(UltraGridRow[] rows)
        {
            foreach (UltraGridRow row in rows)
            {
                row.Selected = true;
                Add(row);
            }
        }
    }
}
