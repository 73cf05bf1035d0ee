// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinGrid.UltraGrid): a user
// control over a DataGridView that shows its DataSource (a list, or a list source such as an
// UltraDataSource) one row per item and one column per item property, writes edited cells back to the
// items, and raises the grid's events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGrid : UserControl, ISupportInitialize
    {
        private bool changingCell;
        private object dataSource;
        private UltraGridRow editedRow;
        private bool forwardingFocus;
        private UltraGridRow lastActiveRow;
        private IList list;
        private bool reading;
        private bool selecting;

        public UltraGrid()
        {
            View = new GridView(this)
            {
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                BackgroundColor = SystemColors.Window,
                SelectionMode = DataGridViewSelectionMode.RowHeaderSelect,
            };
            Controls.Add(View);
            DisplayLayout = new UltraGridLayout(this);
            Rows = new RowsCollection();
            Selected = new Selected(this);

            View.CellBeginEdit += View_CellBeginEdit;
            View.CellContentClick += View_CellContentClick;
            View.CellDoubleClick += View_CellDoubleClick;
            View.CellFormatting += View_CellFormatting;
            View.CellParsing += View_CellParsing;
            View.CellValidating += View_CellValidating;
            View.CellValueChanged += View_CellValueChanged;
            View.CurrentCellChanged += View_CurrentCellChanged;
            View.CurrentCellDirtyStateChanged += View_CurrentCellDirtyStateChanged;
            View.EditingControlShowing += View_EditingControlShowing;
            View.GotFocus += View_GotFocus;
            View.KeyDown += (sender, e) => OnKeyDown(e);
            View.KeyDown += View_KeyDown;
            View.Leave += View_Leave;
            View.LostFocus += View_LostFocus;
            View.MouseDown += (sender, e) => OnMouseDown(e);
            View.SelectionChanged += View_SelectionChanged;
            View.UserAddedRow += View_UserAddedRow;
        }

        public event AfterSelectChangeEventHandler AfterSelectChange;

        public event EventHandler AfterCellActivate;

        /// <summary>
        /// Raised when a cell's new value has been written to its item.
        /// </summary>
        public event CellEventHandler AfterCellUpdate;

        public event EventHandler AfterRowActivate;

        /// <summary>
        /// Raised when the edits of a row have been cancelled (Escape outside a cell's edit).
        /// </summary>
        public event RowEventHandler AfterRowCancelUpdate;

        /// <summary>
        /// Raised when the band's column filters have changed.
        /// </summary>
        public event AfterRowFilterChangedEventHandler AfterRowFilterChanged;

        public event RowEventHandler AfterRowInsert;

        public event EventHandler AfterRowsDeleted;

        public event RowEventHandler AfterRowUpdate;

        /// <summary>
        /// Raised before the active cell changes; cancelling keeps it.
        /// </summary>
        public event CancelEventHandler BeforeCellDeactivate;

        /// <summary>
        /// Raised before a cell's new value is written to its item; cancelling puts the old value back.
        /// </summary>
        public event BeforeCellUpdateEventHandler BeforeCellUpdate;

#pragma warning disable 67
        /// <summary>
        /// Raised before the custom filter dialog opens; this stand-in has none.
        /// </summary>
        public event BeforeCustomRowFilterDialogEventHandler BeforeCustomRowFilterDialog;

        /// <summary>
        /// Raised before a column's filter drop-down opens; this stand-in has none.
        /// </summary>
        public event BeforeRowFilterDropDownEventHandler BeforeRowFilterDropDown;
#pragma warning restore 67

        /// <summary>
        /// Raised before rows are deleted; it may cancel, or turn off the grid's prompt.
        /// </summary>
        public event BeforeRowsDeletedEventHandler BeforeRowsDeleted;

        public event CancelableRowEventHandler BeforeRowUpdate;

        /// <summary>
        /// Raised when the text of the cell in edit first changes.
        /// </summary>
        public event CellEventHandler CellChange;

        public event CellEventHandler ClickCellButton;

        public event DoubleClickRowEventHandler DoubleClickRow;

        public event InitializeLayoutEventHandler InitializeLayout;

        public event InitializeRowEventHandler InitializeRow;

        /// <summary>
        /// Raised when the rows have been made anew from the data source.
        /// </summary>
        public event InitializeRowsCollectionEventHandler InitializeRowsCollection;

        public UltraGridCell ActiveCell
        {
            get
            {
                UltraGridRow row = ActiveRow;
                UltraGridColumn column = View.CurrentCell == null ? null : ColumnOf(View.CurrentCell.OwningColumn);
                return row == null || row.Cells == null || column == null ? null : row.Cells[column.Key];
            }
            set
            {
                // Leaving the edited cell commits it; a hidden cell cannot be current.
                View.EndEdit();
                if (value != null && !value.Column.Hidden && !value.Row.Hidden)
                {
                    SetCurrentCell(value.GridCell);
                }
            }
        }

        public UltraGridRow ActiveRow
        {
            get { return View.CurrentCell == null ? null : View.Rows[View.CurrentCell.RowIndex].Tag as UltraGridRow; }
            set
            {
                View.EndEdit();
                SetCurrentCell(value == null ? null : value.GridRow.Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible));
            }
        }

        /// <summary>
        /// The list that the grid shows, or an IListSource of one. A list that raises ListChanged
        /// (an IBindingList) is shown anew when items are added or removed.
        /// </summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                IBindingList bindingList = list as IBindingList;
                if (bindingList != null)
                {
                    bindingList.ListChanged -= List_ListChanged;
                }
                dataSource = value;
                list = value == null ? null : ListBindingHelper.GetList(value) as IList;
                bindingList = list as IBindingList;
                if (bindingList != null)
                {
                    bindingList.ListChanged += List_ListChanged;
                }
                Bind();
            }
        }

        public UltraGridLayout DisplayLayout { get; private set; }

        /// <summary>
        /// The top rows: the data rows, or the group-by rows when the band is grouped.
        /// </summary>
        public RowsCollection Rows { get; private set; }

        public Selected Selected { get; private set; }

        public UpdateMode UpdateMode { get; set; }

        internal GridView View { get; private set; }

        /// <summary>
        /// Kept only: the DataGridView shows each change at once.
        /// </summary>
        public void BeginUpdate()
        {
        }

        /// <summary>
        /// Removes the selected rows' items from the list: BeforeRowsDeleted may cancel; the user
        /// is asked when displayPrompt is set (and the event left it); then AfterRowsDeleted.
        /// </summary>
        public void DeleteSelectedRows(bool displayPrompt)
        {
            DeleteRows(Selected.Rows.ToList(), displayPrompt);
        }

        /// <summary>
        /// Kept only, as BeginUpdate.
        /// </summary>
        public void EndUpdate()
        {
        }

        /// <summary>
        /// Does what the user would: enters or leaves a cell's edit, or moves the active cell up,
        /// down or left. AboveRow moves a row without an active cell, which the grid never has
        /// (a DataGridView's current row has a current cell), so it does nothing. True when done.
        /// </summary>
        public bool PerformAction(UltraGridAction action)
        {
            return PerformAction(action, false, false);
        }

        public bool PerformAction(UltraGridAction action, bool shift, bool control)
        {
            switch (action)
            {
                case UltraGridAction.EnterEditMode:
                    return View.CurrentCell != null && View.BeginEdit(true);
                case UltraGridAction.ExitEditMode:
                    return View.EndEdit();
                case UltraGridAction.AboveCell:
                    return MoveCurrentCell(-1, 0);
                case UltraGridAction.BelowCell:
                    return MoveCurrentCell(1, 0);
                case UltraGridAction.PrevCell:
                    return MoveCurrentCell(0, -1);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads the items again, then repaints.
        /// </summary>
        public override void Refresh()
        {
            if (!View.IsCurrentCellInEditMode)
            {
                FillRows();
            }
            base.Refresh();
        }

        protected virtual void OnAfterRowsDeleted()
        {
            AfterRowsDeleted?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnBeforeRowsDeleted(BeforeRowsDeletedEventArgs e)
        {
            BeforeRowsDeleted?.Invoke(this, e);
        }

        protected virtual void OnClickCellButton(CellEventArgs e)
        {
            ClickCellButton?.Invoke(this, e);
        }

        protected virtual void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            InitializeLayout?.Invoke(this, e);
        }

        /// <summary>
        /// The grid's LostFocus is raised when its view loses the focus, not when the grid passes
        /// the focus on to its view.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            if (forwardingFocus || !View.Focused)
            {
                base.OnLostFocus(e);
            }
        }

        /// <summary>
        /// The grid's GotFocus is raised when its view takes the focus, which a focused grid passes
        /// on to.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (forwardingFocus)
            {
                base.OnGotFocus(e);
            }
            else
            {
                View.Focus();
            }
        }

        /// <summary>
        /// Selecting the grid while it holds the focus does nothing. And Mono fires Enter on the
        /// grid's containers again while it makes the grid their active control: a container that
        /// selects the grid on Enter would recurse without the guard.
        /// </summary>
        protected override void Select(bool directed, bool forward)
        {
            if (!selecting && !ContainsFocus)
            {
                selecting = true;
                try
                {
                    base.Select(directed, forward);
                }
                finally
                {
                    selecting = false;
                }
            }
        }

        void ISupportInitialize.BeginInit()
        {
            ((ISupportInitialize)View).BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            ((ISupportInitialize)View).EndInit();
        }

        /// <summary>
        /// A text column; a button column for the Button style, a check box column for a bool.
        /// </summary>
        internal void AddGridColumn(UltraGridColumn column)
        {
            Type type = column.PropertyDescriptor == null ? null : column.PropertyDescriptor.PropertyType;
            DataGridViewColumn gridColumn = column.Style == ColumnStyle.Button ? new DataGridViewButtonColumn()
                : type == typeof(bool) || type == typeof(bool?) ? new DataGridViewCheckBoxColumn() : (DataGridViewColumn)new DataGridViewTextBoxColumn();
            gridColumn.Name = column.Key;
            gridColumn.HeaderText = column.Caption;
            gridColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            if (type != null && type != typeof(object))
            {
                gridColumn.ValueType = type;
            }
            column.GridColumn = gridColumn;
            column.Apply();
            View.Columns.Add(gridColumn);
        }

        internal void ApplyLayout()
        {
            UltraGridOverride settings = DisplayLayout.Override;
            View.ColumnHeadersVisible = DisplayLayout.Bands[0].ColHeadersVisible;
            View.RowHeadersVisible = settings.RowSelectors != DefaultableBoolean.False;
            View.AllowUserToAddRows = list is IBindingList && (settings.AllowAddNew == AllowAddNew.Yes
                || settings.AllowAddNew == AllowAddNew.TemplateOnBottom || settings.AllowAddNew == AllowAddNew.FixedAddRowOnTop);
            View.SelectionMode = settings.CellClickAction == CellClickAction.RowSelect ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.RowHeaderSelect;
            View.MultiSelect = settings.SelectTypeRow != SelectType.Single && settings.SelectTypeRow != SelectType.SingleAutoDrag;
            if (!settings.ActiveRowAppearance.BackColor.IsEmpty)
            {
                View.DefaultCellStyle.SelectionBackColor = settings.ActiveRowAppearance.BackColor;
            }
            if (!settings.ActiveRowAppearance.ForeColor.IsEmpty)
            {
                View.DefaultCellStyle.SelectionForeColor = settings.ActiveRowAppearance.ForeColor;
            }
            DataGridViewColumn last = VisibleColumns().LastOrDefault();
            foreach (DataGridViewColumn column in View.Columns)
            {
                column.AutoSizeMode = column == last && DisplayLayout.AutoFitStyle == AutoFitStyle.ExtendLastColumn
                    ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.NotSet;
            }
            TagTemplateRow();
        }

        /// <summary>
        /// Adds a new item to the list (IBindingList.AddNew) and activates its row.
        /// </summary>
        internal UltraGridRow AddNewRow()
        {
            var bindingList = list as IBindingList;
            if (bindingList == null || !bindingList.AllowNew || !CanLeaveRow(-1))
            {
                return null;
            }
            reading = true;
            object item = bindingList.AddNew();
            reading = false;
            FillRows();
            UltraGridRow row = View.Rows.Cast<DataGridViewRow>().Select(r => r.Tag as UltraGridRow).First(r => r != null && r.ListObject == item);
            ActiveRow = row;
            StartNewRow(row);
            AfterRowInsert?.Invoke(this, new RowEventArgs(row));
            return row;
        }

        /// <summary>
        /// Filters out (hides) the data rows that fail the column filters; raises
        /// AfterRowFilterChanged for a change of the filters.
        /// </summary>
        internal void ApplyFilters(UltraGridColumn changed, bool raise = true)
        {
            foreach (DataGridViewRow gridRow in View.Rows)
            {
                var row = gridRow.Tag as UltraGridRow;
                if (row != null && row.ListObject != null)
                {
                    row.IsFilteredOut = !DisplayLayout.Bands[0].ColumnFilters.Matches(row);
                }
            }
            if (raise)
            {
                AfterRowFilterChanged?.Invoke(this, new AfterRowFilterChangedEventArgs());
            }
        }

        /// <summary>
        /// BeforeCellDeactivate when the current cell is to change, then CanLeaveRow.
        /// </summary>
        internal bool CanLeaveCell(int columnIndex, int rowIndex)
        {
            DataGridViewCell current = View.CurrentCell;
            if (!reading && current != null && (columnIndex != current.ColumnIndex || rowIndex != current.RowIndex) && BeforeCellDeactivate != null && ActiveCell != null)
            {
                var args = new CancelEventArgs();
                BeforeCellDeactivate(this, args);
                if (args.Cancel)
                {
                    return false;
                }
            }
            return CanLeaveRow(rowIndex);
        }

        internal bool DeleteRows(List<UltraGridRow> rows, bool displayPrompt)
        {
            if (rows.Count == 0 || list == null)
            {
                return false;
            }
            var args = new BeforeRowsDeletedEventArgs(displayPrompt);
            OnBeforeRowsDeleted(args);
            if (args.Cancel || (args.DisplayPromptMsg && MessageBox.Show("You have selected " + rows.Count + " row(s) for deletion.\nChoose Yes to delete the row(s) or No to exit.",
                    "Delete Rows", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes))
            {
                return false;
            }
            editedRow = null;
            reading = true;
            foreach (UltraGridRow row in rows)
            {
                list.Remove(row.ListObject);
            }
            reading = false;
            FillRows();
            OnAfterRowsDeleted();
            return true;
        }

        /// <summary>
        /// The row at a point of the grid, or null.
        /// </summary>
        internal UltraGridRow RowAt(Point point)
        {
            DataGridView.HitTestInfo hit = View.HitTest(point.X, point.Y);
            return hit.RowIndex < 0 ? null : View.Rows[hit.RowIndex].Tag as UltraGridRow;
        }

        /// <summary>
        /// Commits the edited cell and updates the row if it is the edited one.
        /// </summary>
        internal bool UpdateRowNow(UltraGridRow row)
        {
            return View.EndEdit() && UpdateRow(row);
        }

        /// <summary>
        /// Shows the list's items again, keeping the active row's place.
        /// </summary>
        internal void FillRows(bool initializeRows = true)
        {
            int activeIndex = View.CurrentCell == null ? -1 : View.CurrentCell.RowIndex;
            reading = true;
            View.Rows.Clear();
            Rows.Clear();
            editedRow = null;
            if (list != null)
            {
                var dataRows = list.Cast<object>().Select(item => new UltraGridRow(this, item)).ToList();
                UltraGridColumn groupBy = DisplayLayout.Bands[0].SortedColumns.FirstOrDefault(c => c.IsGroupByColumn && c.PropertyDescriptor != null);
                if (groupBy == null)
                {
                    foreach (UltraGridRow row in dataRows)
                    {
                        AddGridRow(row);
                        Rows.Add(row);
                    }
                }
                else
                {
                    Func<UltraGridRow, string> key = row => Convert.ToString(groupBy.PropertyDescriptor.GetValue(row.ListObject));
                    var groups = groupBy.SortDescending ? dataRows.GroupBy(key).OrderByDescending(g => g.Key) : dataRows.GroupBy(key).OrderBy(g => g.Key);
                    foreach (IGrouping<string, UltraGridRow> group in groups)
                    {
                        var groupRow = new UltraGridGroupByRow(this, groupBy, group.Key);
                        AddGridRow(groupRow);
                        Rows.Add(groupRow);
                        foreach (UltraGridRow row in group)
                        {
                            AddGridRow(row);
                            groupRow.ChildBands[0].Rows.Add(row);
                        }
                    }
                }
            }
            ApplyFilters(null, false);
            TagTemplateRow();
            reading = false;
            var active = activeIndex >= 0 && activeIndex < View.Rows.Count && View.Rows[activeIndex].Visible ? View.Rows[activeIndex].Tag as UltraGridRow : null;
            if (active != null && !active.IsTemplateAddRow)
            {
                ActiveRow = active;
            }
            else if (View.CurrentCell != null)
            {
                // The row that the DataGridView made current while the rows were read is the
                // active row, as a bound grid's first row is.
                View_CurrentCellChanged(this, EventArgs.Empty);
            }
            InitializeRowsCollection?.Invoke(this, new InitializeRowsCollectionEventArgs());
            if (initializeRows)
            {
                InitializeRows();
            }
        }

        /// <summary>
        /// Leaving a row commits its edited cell and updates the row; a row whose update is
        /// cancelled (BeforeRowUpdate) stays active.
        /// </summary>
        internal bool CanLeaveRow(int rowIndex)
        {
            return reading || View.CurrentCell == null || rowIndex == View.CurrentCell.RowIndex || (View.EndEdit() && UpdateRow(editedRow));
        }

        internal static PropertyDescriptorCollection GetItemProperties(IList list)
        {
            var typedList = list as ITypedList;
            if (typedList != null)
            {
                return typedList.GetItemProperties(null);
            }
            Type itemType = list.GetType().GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>))
                .Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
            if (itemType == null || itemType == typeof(object))
            {
                itemType = list.Count > 0 ? list[0].GetType() : typeof(object);
            }
            return TypeDescriptor.GetProperties(itemType);
        }

        internal void ReplaceGridColumn(UltraGridColumn column)
        {
            int index = column.GridColumn.Index;
            View.Columns.Remove(column.GridColumn);
            AddGridColumn(column);
            column.GridColumn.DisplayIndex = index;
        }

        private static object ToPropertyType(object value, Type type)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(object) || target.IsInstanceOfType(value))
            {
                return value;
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target) && !target.IsEnum)
            {
                return Convert.ChangeType(value, target, System.Globalization.CultureInfo.CurrentCulture);
            }
            return TypeDescriptor.GetConverter(target).ConvertFrom(null, System.Globalization.CultureInfo.CurrentCulture, value);
        }

        private void AddGridRow(UltraGridRow row)
        {
            row.GridRow = View.Rows[View.Rows.Add()];
            row.GridRow.Tag = row;
            if (row.ListObject == null)
            {
                row.GridRow.ReadOnly = true;
            }
            ReadRow(row);
        }

        /// <summary>
        /// Sets up the columns for the list's item properties, shows the rows, raises
        /// InitializeLayout and then InitializeRow for each row.
        /// </summary>
        private void Bind()
        {
            reading = true;
            View.Rows.Clear();
            View.Columns.Clear();
            UltraGridBand band = DisplayLayout.Bands[0];
            band.Columns.Clear();
            band.SortedColumns.Clear();
            if (list != null)
            {
                foreach (PropertyDescriptor property in GetItemProperties(list))
                {
                    if (!typeof(IList).IsAssignableFrom(property.PropertyType))
                    {
                        band.Columns.Add(new UltraGridColumn(band.Columns, property.Name, property.DisplayName, property));
                    }
                }
            }
            reading = false;
            FillRows(false);
            if (list != null)
            {
                OnInitializeLayout(new InitializeLayoutEventArgs(DisplayLayout));
            }
            ApplyLayout();
            InitializeRows();
        }

        private IEnumerable<DataGridViewColumn> VisibleColumns()
        {
            return View.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex);
        }

        /// <summary>
        /// Puts back the values that the row's item had when its edit began (or removes a new
        /// row's item), then AfterRowCancelUpdate.
        /// </summary>
        private void CancelRowUpdate(UltraGridRow row)
        {
            editedRow = null;
            var editable = row.ListObject as IEditableObject;
            if (editable != null)
            {
                editable.CancelEdit();
            }
            else if (row.Original != null)
            {
                foreach (KeyValuePair<PropertyDescriptor, object> value in row.Original)
                {
                    value.Key.SetValue(row.ListObject, value.Value);
                }
            }
            row.Original = null;
            if (row.IsNew)
            {
                reading = true;
                list.Remove(row.ListObject);
                reading = false;
                FillRows();
            }
            else
            {
                ReadRow(row);
            }
            AfterRowCancelUpdate?.Invoke(this, new RowEventArgs(row));
        }

        /// <summary>
        /// The row's edit begins: its item's values are kept (an IEditableObject keeps its own).
        /// </summary>
        private void BeginRowEdit(UltraGridRow row)
        {
            var editable = row.ListObject as IEditableObject;
            if (editable != null)
            {
                editable.BeginEdit();
            }
            else
            {
                row.Original = DisplayLayout.Bands[0].Columns.Where(c => c.PropertyDescriptor != null && !c.PropertyDescriptor.IsReadOnly)
                    .ToDictionary(c => c.PropertyDescriptor, c => c.PropertyDescriptor.GetValue(row.ListObject));
            }
        }

        private UltraGridColumn ColumnOf(DataGridViewColumn gridColumn)
        {
            return DisplayLayout.Bands[0].Columns.FirstOrDefault(c => c.GridColumn == gridColumn);
        }

        internal bool IsTabStop(DataGridViewCell cell)
        {
            UltraGridColumn column = cell == null ? null : ColumnOf(cell.OwningColumn);
            return column == null || column.TabStop;
        }

        /// <summary>
        /// The cell's row and column, and the editor that edits it (the cell's own, else the
        /// column's): null parts for a group-by row or an unknown column.
        /// </summary>
        private UltraGridCell CellAt(int rowIndex, int columnIndex)
        {
            UltraGridRow row = rowIndex < 0 ? null : View.Rows[rowIndex].Tag as UltraGridRow;
            UltraGridColumn column = columnIndex < 0 ? null : ColumnOf(View.Columns[columnIndex]);
            return row == null || row.Cells == null || column == null ? null : row.Cells[column.Key];
        }

        private static UltraCombo ValueListOf(UltraGridCell cell)
        {
            return cell == null ? null : (cell.EditorControl ?? cell.Column.ValueList) as UltraCombo;
        }

        /// <summary>
        /// Moves the current cell by rows (skipping hidden ones) or by visible columns.
        /// </summary>
        private bool MoveCurrentCell(int rows, int columns)
        {
            DataGridViewCell cell = View.CurrentCell;
            if (cell == null)
            {
                return false;
            }
            int rowIndex = cell.RowIndex;
            int columnIndex = cell.ColumnIndex;
            if (rows != 0)
            {
                do
                {
                    rowIndex += rows;
                }
                while (rowIndex >= 0 && rowIndex < View.Rows.Count && !View.Rows[rowIndex].Visible);
            }
            else
            {
                List<DataGridViewColumn> visible = VisibleColumns().ToList();
                int position = visible.IndexOf(cell.OwningColumn) + columns;
                columnIndex = position >= 0 && position < visible.Count ? visible[position].Index : -1;
            }
            if (rowIndex < 0 || rowIndex >= View.Rows.Count || columnIndex < 0)
            {
                return false;
            }
            View.CurrentCell = View.Rows[rowIndex].Cells[columnIndex];
            return View.CurrentCell == View.Rows[rowIndex].Cells[columnIndex];
        }

        /// <summary>
        /// Sets the current cell; from within the grid's own cell change (an AfterRowActivate
        /// handler that activates a cell), after it.
        /// </summary>
        private void SetCurrentCell(DataGridViewCell cell)
        {
            if (changingCell && IsHandleCreated)
            {
                BeginInvoke(new Action(() => View.CurrentCell = cell));
            }
            else
            {
                View.CurrentCell = cell;
            }
        }

        /// <summary>
        /// A new item's row: in edit, not yet updated, with the columns' default values.
        /// </summary>
        private void StartNewRow(UltraGridRow row)
        {
            row.IsNew = true;
            BeginRowEdit(row);
            foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns.Where(c => c.PropertyDescriptor != null && c.DefaultCellValue != null))
            {
                column.PropertyDescriptor.SetValue(row.ListObject, column.DefaultCellValue);
            }
            editedRow = row;
        }

        /// <summary>
        /// The DataGridView's row for a new item stands for the template add row.
        /// </summary>
        private void TagTemplateRow()
        {
            if (View.AllowUserToAddRows && View.NewRowIndex >= 0 && View.Rows[View.NewRowIndex].Tag == null)
            {
                DataGridViewRow gridRow = View.Rows[View.NewRowIndex];
                gridRow.Tag = new UltraGridRow(this, null) { IsTemplateAddRow = true, GridRow = gridRow };
            }
        }

        private void InitializeRows()
        {
            foreach (DataGridViewRow gridRow in View.Rows)
            {
                UltraGridRow row = gridRow.Tag as UltraGridRow;
                if (row != null && row.ListObject != null)
                {
                    InitializeRow?.Invoke(this, new InitializeRowEventArgs(row));
                }
            }
        }

        private void List_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (reading || View.IsCurrentCellInEditMode)
            {
                return;
            }
            UltraGridRow row = e.ListChangedType != ListChangedType.ItemChanged ? null
                : View.Rows.Cast<DataGridViewRow>().Select(r => r.Tag as UltraGridRow).FirstOrDefault(r => r != null && r.ListObject == list[e.NewIndex]);
            if (row != null)
            {
                ReadRow(row);
            }
            else if (e.ListChangedType != ListChangedType.ItemChanged)
            {
                FillRows();
            }
        }

        /// <summary>
        /// Shows what the row's item holds, and its data errors where the layout asks for them.
        /// </summary>
        private void ReadRow(UltraGridRow row)
        {
            if (row.ListObject == null)
            {
                return;
            }
            bool wasReading = reading;
            reading = true;
            var errorInfo = row.ListObject as IDataErrorInfo;
            SupportDataErrorInfo support = DisplayLayout.Override.SupportDataErrorInfo;
            foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns.Where(c => c.PropertyDescriptor != null))
            {
                DataGridViewCell cell = row.GridRow.Cells[column.GridColumn.Index];
                cell.Value = column.PropertyDescriptor.GetValue(row.ListObject);
                bool showErrors = support == SupportDataErrorInfo.CellsOnly || support == SupportDataErrorInfo.RowsAndCells
                    || column.SupportDataErrorInfo == DefaultableBoolean.True;
                cell.ErrorText = errorInfo != null && showErrors ? errorInfo[column.Key] : string.Empty;
            }
            if (errorInfo != null && (support == SupportDataErrorInfo.RowsOnly || support == SupportDataErrorInfo.RowsAndCells))
            {
                row.GridRow.ErrorText = errorInfo.Error;
            }
            reading = wasReading;
        }

        /// <summary>
        /// Ends the update of an edited row: BeforeRowUpdate may cancel it (the row stays in edit),
        /// else AfterRowUpdate follows.
        /// </summary>
        private bool UpdateRow(UltraGridRow row)
        {
            if (row == null || row != editedRow)
            {
                return true;
            }
            var args = new CancelableRowEventArgs(row);
            BeforeRowUpdate?.Invoke(this, args);
            if (args.Cancel)
            {
                return false;
            }
            editedRow = null;
            row.IsNew = false;
            row.Original = null;
            var editable = row.ListObject as IEditableObject;
            if (editable != null)
            {
                editable.EndEdit();
            }
            AfterRowUpdate?.Invoke(this, new RowEventArgs(row));
            return true;
        }

        private void View_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            UltraGridRow row = View.Rows[e.RowIndex].Tag as UltraGridRow;
            if (DisplayLayout.Override.AllowUpdate == DefaultableBoolean.False || (row != null && row.Cells == null))
            {
                e.Cancel = true;
            }
        }

        private void View_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            UltraGridCell cell = CellAt(e.RowIndex, e.ColumnIndex);
            if (cell != null && cell.Column.Style == ColumnStyle.Button)
            {
                OnClickCellButton(new CellEventArgs(cell));
            }
        }

        private void View_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            UltraGridRow row = e.RowIndex < 0 ? null : View.Rows[e.RowIndex].Tag as UltraGridRow;
            if (row != null && row.ListObject != null)
            {
                DoubleClickRow?.Invoke(this, new DoubleClickRowEventArgs(row));
            }
        }

        private void View_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var groupRow = e.RowIndex < 0 || e.ColumnIndex < 0 ? null : View.Rows[e.RowIndex].Tag as UltraGridGroupByRow;
            UltraGridCell cell = CellAt(e.RowIndex, e.ColumnIndex);
            if (groupRow != null)
            {
                // A group-by row shows its description in its first visible cell.
                bool first = View.Columns[e.ColumnIndex] == VisibleColumns().FirstOrDefault();
                e.Value = first ? DisplayLayout.Override.GroupByRowDescriptionMask.Replace("[COLUMN]", groupRow.Column.Caption)
                    .Replace("[VALUE]", Convert.ToString(groupRow.Value)).Replace("[COUNT]", groupRow.ChildBands[0].Rows.Count.ToString()) : null;
                e.CellStyle.Font = new Font(Font, FontStyle.Bold);
                e.CellStyle.BackColor = DisplayLayout.Override.GroupByRowAppearance.BackColor.IsEmpty ? SystemColors.Control : DisplayLayout.Override.GroupByRowAppearance.BackColor;
                e.FormattingApplied = true;
            }
            else if (cell != null)
            {
                UltraTextEditor editor = (cell.EditorControl ?? cell.Column.EditorComponent) as UltraTextEditor;
                UltraCombo combo = ValueListOf(cell);
                if (editor != null && editor.PasswordChar != '\0' && e.Value != null)
                {
                    e.Value = new string(editor.PasswordChar, Convert.ToString(e.Value).Length);
                    e.FormattingApplied = true;
                }
                else if (combo != null)
                {
                    e.Value = combo.GetDisplayText(e.Value);
                    e.FormattingApplied = true;
                }
                else if (ItemsOf(cell) != null)
                {
                    ValueListItem item = ItemsOf(cell).FirstOrDefault(i => Equals(i.DataValue, e.Value));
                    if (item != null)
                    {
                        e.Value = item.DisplayText;
                        e.FormattingApplied = true;
                    }
                }
            }
        }

        /// <summary>The items of a cell whose editor is a combo editor (a value list of its own).</summary>
        private static IEnumerable<ValueListItem> ItemsOf(UltraGridCell cell)
        {
            var editor = (cell.EditorControl ?? cell.Column.EditorComponent) as UltraComboEditor;
            return editor == null ? null : editor.Items.Cast<ValueListItem>();
        }

        private void View_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            UltraGridCell cell = CellAt(e.RowIndex, e.ColumnIndex);
            UltraCombo combo = ValueListOf(cell);
            object value;
            if (combo != null && combo.TryGetValue(Convert.ToString(e.Value), out value))
            {
                e.Value = value;
                e.ParsingApplied = true;
            }
            else if (cell != null && ItemsOf(cell) != null)
            {
                ValueListItem item = ItemsOf(cell).FirstOrDefault(i => i.DisplayText == Convert.ToString(e.Value));
                if (item != null)
                {
                    e.Value = item.DataValue;
                    e.ParsingApplied = true;
                }
            }
        }

        /// <summary>
        /// A cell whose value list is limited (or whose column validates against it) takes only a
        /// text that the list holds.
        /// </summary>
        private void View_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            UltraGridCell cell = View.IsCurrentCellInEditMode ? CellAt(e.RowIndex, e.ColumnIndex) : null;
            UltraCombo combo = ValueListOf(cell);
            object value;
            if (combo != null && (combo.LimitToList || cell.Column.Style == ColumnStyle.DropDownValidate) && !combo.TryGetValue(Convert.ToString(e.FormattedValue), out value))
            {
                e.Cancel = true;
            }
        }

        private void View_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            UltraGridCell cell = reading ? null : CellAt(e.RowIndex, e.ColumnIndex);
            if (cell == null || cell.Column.PropertyDescriptor == null || cell.Row.ListObject == null)
            {
                return;
            }
            PropertyDescriptor property = cell.Column.PropertyDescriptor;
            object value = ToPropertyType(cell.GridCell.Value, property.PropertyType);
            object old = property.GetValue(cell.Row.ListObject);
            if (Equals(value, old is DBNull ? null : old))
            {
                return;
            }
            var args = new BeforeCellUpdateEventArgs(cell, value);
            BeforeCellUpdate?.Invoke(this, args);
            if (args.Cancel)
            {
                ReadRow(cell.Row);
                return;
            }
            if (editedRow != cell.Row)
            {
                BeginRowEdit(cell.Row);
            }
            property.SetValue(cell.Row.ListObject, value);
            editedRow = cell.Row;
            ReadRow(cell.Row);
            AfterCellUpdate?.Invoke(this, new CellEventArgs(cell));
        }

        private void View_CurrentCellChanged(object sender, EventArgs e)
        {
            if (reading)
            {
                return;
            }
            UltraGridRow row = ActiveRow;
            changingCell = true;
            try
            {
                // A DataGridView drops its current cell now and then (Mono's while it is shown): a
                // row is activated again only when another one was active before.
                if (row != null && row != lastActiveRow)
                {
                    lastActiveRow = row;
                    AfterRowActivate?.Invoke(this, EventArgs.Empty);
                }
                if (ActiveCell != null)
                {
                    AfterCellActivate?.Invoke(this, EventArgs.Empty);
                }
            }
            finally
            {
                changingCell = false;
            }
        }

        /// <summary>
        /// CellChange when the cell in edit first changes; a check box commits at once.
        /// </summary>
        private void View_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (!View.IsCurrentCellDirty || ActiveCell == null)
            {
                return;
            }
            CellChange?.Invoke(this, new CellEventArgs(ActiveCell));
            if (View.CurrentCell is DataGridViewCheckBoxCell)
            {
                View.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// A cell edited through an UltraTextEditor is masked with its PasswordChar and gets its
        /// buttons, which raise its EditorButtonClick with the cell as the context.
        /// </summary>
        private void View_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            var textBox = e.Control as TextBox;
            UltraGridCell cell = ActiveCell;
            if (textBox == null || cell == null)
            {
                return;
            }
            foreach (Button old in textBox.Controls.OfType<Button>().ToList())
            {
                textBox.Controls.Remove(old);
            }
            UltraTextEditor editor = (cell.EditorControl ?? cell.Column.EditorComponent) as UltraTextEditor;
            textBox.PasswordChar = editor == null ? '\0' : editor.PasswordChar;
            if (editor != null)
            {
                foreach (EditorButton editorButton in editor.ButtonsRight)
                {
                    var button = new Button { Text = editorButton.Text, Dock = DockStyle.Right, Width = 24, Cursor = Cursors.Default };
                    button.Click += (s, args) => editor.OnEditorButtonClick(new EditorButtonEventArgs(editorButton, cell));
                    textBox.Controls.Add(button);
                }
            }
        }

        private void View_GotFocus(object sender, EventArgs e)
        {
            forwardingFocus = true;
            try
            {
                OnGotFocus(e);
            }
            finally
            {
                forwardingFocus = false;
            }
        }

        /// <summary>
        /// Delete deletes the selected rows; Escape outside a cell's edit cancels the edited
        /// row's edits. The grid's own KeyDown handlers come first and may handle the key.
        /// </summary>
        private void View_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled || View.IsCurrentCellInEditMode)
            {
                return;
            }
            if (e.KeyCode == Keys.Delete && DisplayLayout.Override.AllowDelete == DefaultableBoolean.True)
            {
                DeleteSelectedRows(true);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape && editedRow != null && editedRow.ListObject != null)
            {
                CancelRowUpdate(editedRow);
                e.Handled = true;
            }
        }

        private void View_Leave(object sender, EventArgs e)
        {
            if (UpdateMode == UpdateMode.OnRowChangeOrLostFocus && View.EndEdit())
            {
                UpdateRow(editedRow);
            }
        }

        private void View_LostFocus(object sender, EventArgs e)
        {
            forwardingFocus = true;
            try
            {
                OnLostFocus(e);
            }
            finally
            {
                forwardingFocus = false;
            }
        }

        private void View_SelectionChanged(object sender, EventArgs e)
        {
            if (!reading)
            {
                AfterSelectChange?.Invoke(this, new AfterSelectChangeEventArgs());
            }
        }

        /// <summary>
        /// A row typed into the grid's new row becomes a new item of the list (IBindingList.AddNew),
        /// with the columns' default values.
        /// </summary>
        private void View_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            var bindingList = (IBindingList)list;
            reading = true;
            object item = bindingList.AddNew();
            reading = false;
            var row = new UltraGridRow(this, item) { GridRow = View.Rows[e.Row.Index - 1] };
            row.GridRow.Tag = row;
            Rows.Add(row);
            StartNewRow(row);
            TagTemplateRow();
            changingCell = true;
            try
            {
                AfterRowInsert?.Invoke(this, new RowEventArgs(row));
            }
            finally
            {
                changingCell = false;
            }
        }
    }

    /// <summary>
    /// The grid's DataGridView: it asks the grid before the current row changes, and gives the
    /// grid's KeyDown handlers every key first, Enter in a cell's edit too.
    /// </summary>
    internal class GridView : DataGridView
    {
        private readonly UltraGrid owner;
        private bool rebinding;

        internal GridView(UltraGrid owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Mono's DataGridView takes Enter from a cell's editor as a dialog key, without KeyDown.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData != Keys.Enter)
            {
                return base.ProcessDialogKey(keyData);
            }
            var e = new KeyEventArgs(keyData);
            OnKeyDown(e);
            return e.Handled || base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// A key that a KeyDown handler handled is done (Mono's DataGridView would go on with it);
        /// Tab passes over the cells of columns that are no tab stops.
        /// </summary>
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (e.Handled)
            {
                return true;
            }
            bool done = base.ProcessDataGridViewKey(e);
            for (int i = 0; done && e.KeyCode == Keys.Tab && i < ColumnCount && !owner.IsTabStop(CurrentCell); i++)
            {
                done = base.ProcessDataGridViewKey(e);
            }
            return done;
        }

        /// <summary>
        /// Mono's DataGridView binds anew when its binding context changes (as the first window with
        /// a list control opens beside it) and makes its first cell current: the view keeps its own.
        /// </summary>
        protected override void OnBindingContextChanged(EventArgs e)
        {
            rebinding = CurrentCell != null;
            try
            {
                base.OnBindingContextChanged(e);
            }
            finally
            {
                rebinding = false;
            }
        }

        protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
        {
            return !rebinding && owner.CanLeaveCell(columnIndex, rowIndex) && base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
        }
    }
}
