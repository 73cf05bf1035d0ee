// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinGrid.UltraGrid): a
// DataGridView that shows its DataSource (a list, or a list source) one row per item and one column per
// item property, writes edited cells back to the items, and raises the grid's events.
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
    public class UltraGrid : DataGridView
    {
        private object dataSource;
        private IList list;
        private UltraGridRow editedRow;
        private UltraGridRow lastActiveRow;
        private bool reading;
        private bool selecting;

        public UltraGrid()
        {
            DisplayLayout = new UltraGridLayout(this);
            Rows = new RowsCollection();
            Selected = new Selected(this);
            AutoGenerateColumns = false;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            BackgroundColor = SystemColors.Window;
            SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
        }

        public event AfterSelectChangeEventHandler AfterSelectChange;

        public event EventHandler AfterCellActivate;

        public event EventHandler AfterRowActivate;

        public event RowEventHandler AfterRowInsert;

        public event EventHandler AfterRowsDeleted;

        public event RowEventHandler AfterRowUpdate;

        public event CancelableRowEventHandler BeforeRowUpdate;

        public event CellEventHandler ClickCellButton;

        public event DoubleClickRowEventHandler DoubleClickRow;

        public event InitializeLayoutEventHandler InitializeLayout;

        public event InitializeRowEventHandler InitializeRow;

        public UltraGridCell ActiveCell
        {
            get
            {
                UltraGridRow row = ActiveRow;
                UltraGridColumn column = CurrentCell == null ? null : ColumnOf(CurrentCell.OwningColumn);
                return row == null || row.Cells == null || column == null ? null : row.Cells[column.Key];
            }
            set
            {
                // Leaving the edited cell commits it; a hidden cell cannot be current.
                EndEdit();
                if (value != null && !value.Column.Hidden && !value.Row.Hidden)
                {
                    CurrentCell = value.GridCell;
                }
            }
        }

        public UltraGridRow ActiveRow
        {
            get { return CurrentCell == null ? null : base.Rows[CurrentCell.RowIndex].Tag as UltraGridRow; }
            set
            {
                EndEdit();
                DataGridViewCell cell = value == null ? null : value.GridRow.Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible);
                CurrentCell = cell;
            }
        }

        /// <summary>
        /// The list that the grid shows, or an IListSource of one. A list that raises ListChanged
        /// (an IBindingList) is shown anew when items are added or removed.
        /// </summary>
        public new object DataSource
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
        public new RowsCollection Rows { get; private set; }

        public Selected Selected { get; private set; }

        public UpdateMode UpdateMode { get; set; }

        internal DataGridViewRowCollection BaseRows
        {
            get { return base.Rows; }
        }

        /// <summary>
        /// Removes the selected rows' items from the list, after asking when displayPrompt is set,
        /// and raises AfterRowsDeleted.
        /// </summary>
        public void DeleteSelectedRows(bool displayPrompt)
        {
            List<UltraGridRow> rows = Selected.Rows.ToList();
            if (rows.Count == 0 || list == null)
            {
                return;
            }
            if (displayPrompt && MessageBox.Show("You have selected " + rows.Count + " row(s) for deletion.\nChoose Yes to delete the row(s) or No to exit.",
                    "Delete Rows", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            editedRow = null;
            foreach (UltraGridRow row in rows)
            {
                list.Remove(row.ListObject);
            }
            FillRows();
            AfterRowsDeleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads the items again, then repaints.
        /// </summary>
        public override void Refresh()
        {
            if (!IsCurrentCellInEditMode)
            {
                FillRows();
            }
            base.Refresh();
        }

        protected virtual void OnClickCellButton(CellEventArgs e)
        {
            ClickCellButton?.Invoke(this, e);
        }

        internal void AddGridColumn(UltraGridColumn column)
        {
            DataGridViewColumn gridColumn = column.Style == ColumnStyle.Button ? new DataGridViewButtonColumn() : (DataGridViewColumn)new DataGridViewTextBoxColumn();
            gridColumn.Name = column.Key;
            gridColumn.HeaderText = column.Caption;
            gridColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            if (column.PropertyDescriptor != null && column.PropertyDescriptor.PropertyType != typeof(object))
            {
                gridColumn.ValueType = column.PropertyDescriptor.PropertyType;
            }
            gridColumn.ReadOnly = column.PropertyDescriptor != null && column.PropertyDescriptor.IsReadOnly;
            column.GridColumn = gridColumn;
            column.Apply();
            Columns.Add(gridColumn);
        }

        internal void ApplyLayout()
        {
            UltraGridOverride settings = DisplayLayout.Override;
            ColumnHeadersVisible = DisplayLayout.Bands[0].ColHeadersVisible;
            RowHeadersVisible = settings.RowSelectors != DefaultableBoolean.False;
            AllowUserToAddRows = list is IBindingList && (settings.AllowAddNew == AllowAddNew.Yes
                || settings.AllowAddNew == AllowAddNew.TemplateOnBottom || settings.AllowAddNew == AllowAddNew.FixedAddRowOnTop);
            SelectionMode = settings.CellClickAction == CellClickAction.RowSelect ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.RowHeaderSelect;
            MultiSelect = settings.SelectTypeRow != SelectType.Single && settings.SelectTypeRow != SelectType.SingleAutoDrag;
            if (!settings.ActiveRowAppearance.BackColor.IsEmpty)
            {
                DefaultCellStyle.SelectionBackColor = settings.ActiveRowAppearance.BackColor;
            }
            if (!settings.ActiveRowAppearance.ForeColor.IsEmpty)
            {
                DefaultCellStyle.SelectionForeColor = settings.ActiveRowAppearance.ForeColor;
            }
            DataGridViewColumn last = Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.None);
            foreach (DataGridViewColumn column in Columns)
            {
                column.AutoSizeMode = column == last && DisplayLayout.AutoFitStyle == AutoFitStyle.ExtendLastColumn
                    ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.NotSet;
            }
        }

        /// <summary>
        /// Shows the list's items again, keeping the active row's place.
        /// </summary>
        internal void FillRows(bool initializeRows = true)
        {
            int activeIndex = CurrentCell == null ? -1 : CurrentCell.RowIndex;
            reading = true;
            base.Rows.Clear();
            Rows.Clear();
            editedRow = null;
            if (list != null)
            {
                UltraGridColumn[] columns = DisplayLayout.Bands[0].Columns.ToArray();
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
            reading = false;
            if (activeIndex >= 0 && activeIndex < base.Rows.Count && base.Rows[activeIndex].Visible)
            {
                ActiveRow = (UltraGridRow)base.Rows[activeIndex].Tag;
            }
            if (initializeRows)
            {
                InitializeRows();
            }
        }

        private void InitializeRows()
        {
            foreach (DataGridViewRow gridRow in base.Rows)
            {
                UltraGridRow row = gridRow.Tag as UltraGridRow;
                if (row != null && row.ListObject != null)
                {
                    InitializeRow?.Invoke(this, new InitializeRowEventArgs(row));
                }
            }
        }

        internal void ReplaceGridColumn(UltraGridColumn column)
        {
            int index = column.GridColumn.Index;
            Columns.Remove(column.GridColumn);
            AddGridColumn(column);
            column.GridColumn.DisplayIndex = index;
        }

        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            UltraGridRow row = base.Rows[e.RowIndex].Tag as UltraGridRow;
            if (DisplayLayout.Override.AllowUpdate == DefaultableBoolean.False || (row != null && row.Cells == null))
            {
                e.Cancel = true;
            }
            base.OnCellBeginEdit(e);
        }

        protected override void OnCellContentClick(DataGridViewCellEventArgs e)
        {
            base.OnCellContentClick(e);
            UltraGridColumn column = e.ColumnIndex < 0 ? null : ColumnOf(Columns[e.ColumnIndex]);
            UltraGridRow row = e.RowIndex < 0 ? null : base.Rows[e.RowIndex].Tag as UltraGridRow;
            if (column != null && column.Style == ColumnStyle.Button && row != null && row.Cells != null)
            {
                OnClickCellButton(new CellEventArgs(row.Cells[column.Key]));
            }
        }

        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            base.OnCellDoubleClick(e);
            UltraGridRow row = e.RowIndex < 0 ? null : base.Rows[e.RowIndex].Tag as UltraGridRow;
            if (row != null && row.ListObject != null)
            {
                DoubleClickRow?.Invoke(this, new DoubleClickRowEventArgs(row));
            }
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            if (e.ColumnIndex < 0)
            {
                return;
            }
            UltraGridRow row = e.RowIndex < 0 ? null : base.Rows[e.RowIndex].Tag as UltraGridRow;
            UltraGridColumn column = ColumnOf(Columns[e.ColumnIndex]);
            var groupRow = row as UltraGridGroupByRow;
            if (groupRow != null)
            {
                // A group-by row shows its description in its first visible cell.
                bool first = Columns[e.ColumnIndex] == Columns.GetFirstColumn(DataGridViewElementStates.Visible);
                e.Value = first ? DisplayLayout.Override.GroupByRowDescriptionMask.Replace("[COLUMN]", groupRow.Column.Caption)
                    .Replace("[VALUE]", Convert.ToString(groupRow.Value)).Replace("[COUNT]", groupRow.ChildBands[0].Rows.Count.ToString()) : null;
                e.CellStyle.Font = new Font(Font, FontStyle.Bold);
                e.CellStyle.BackColor = DisplayLayout.Override.GroupByRowAppearance.BackColor.IsEmpty ? SystemColors.Control : DisplayLayout.Override.GroupByRowAppearance.BackColor;
                e.FormattingApplied = true;
            }
            else if (row != null && row.Cells != null && column != null)
            {
                UltraGridCell cell = row.Cells[column.Key];
                UltraTextEditor editor = (cell.EditorControl ?? column.EditorComponent) as UltraTextEditor;
                UltraCombo combo = (cell.EditorControl ?? column.ValueList) as UltraCombo;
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
            }
        }

        protected override void OnCellParsing(DataGridViewCellParsingEventArgs e)
        {
            base.OnCellParsing(e);
            UltraGridRow row = base.Rows[e.RowIndex].Tag as UltraGridRow;
            UltraGridColumn column = ColumnOf(Columns[e.ColumnIndex]);
            UltraCombo combo = row == null || row.Cells == null || column == null ? null : (row.Cells[column.Key].EditorControl ?? column.ValueList) as UltraCombo;
            object value;
            if (combo != null && combo.TryGetValue(Convert.ToString(e.Value), out value))
            {
                e.Value = value;
                e.ParsingApplied = true;
            }
        }

        protected override void OnCellValidating(DataGridViewCellValidatingEventArgs e)
        {
            base.OnCellValidating(e);
            // A cell whose value list is limited (or whose column validates against it) takes only
            // a text that the list holds.
            UltraGridRow row = base.Rows[e.RowIndex].Tag as UltraGridRow;
            UltraGridColumn column = ColumnOf(Columns[e.ColumnIndex]);
            UltraCombo combo = row == null || row.Cells == null || column == null || !IsCurrentCellInEditMode ? null : (row.Cells[column.Key].EditorControl ?? column.ValueList) as UltraCombo;
            object value;
            if (combo != null && (combo.LimitToList || column.Style == ColumnStyle.DropDownValidate) && !combo.TryGetValue(Convert.ToString(e.FormattedValue), out value))
            {
                e.Cancel = true;
            }
        }

        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            base.OnCellValueChanged(e);
            if (reading || e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            UltraGridRow row = base.Rows[e.RowIndex].Tag as UltraGridRow;
            UltraGridColumn column = ColumnOf(Columns[e.ColumnIndex]);
            if (row == null || row.ListObject == null || column == null || column.PropertyDescriptor == null)
            {
                return;
            }
            object value = base.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            column.PropertyDescriptor.SetValue(row.ListObject, ToPropertyType(value, column.PropertyDescriptor.PropertyType));
            editedRow = row;
            ReadRow(row);
        }

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            if (reading)
            {
                return;
            }
            UltraGridRow row = ActiveRow;
            if (row != lastActiveRow)
            {
                lastActiveRow = row;
                AfterRowActivate?.Invoke(this, EventArgs.Empty);
            }
            if (ActiveCell != null)
            {
                AfterCellActivate?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A cell edited through an UltraTextEditor is masked with its PasswordChar and gets its
        /// buttons, which raise its EditorButtonClick with the cell as the context.
        /// </summary>
        protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
        {
            base.OnEditingControlShowing(e);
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
                    EditorButton clicked = editorButton;
                    var button = new Button { Text = editorButton.Text, Dock = DockStyle.Right, Width = 24, Cursor = Cursors.Default };
                    button.Click += (sender, args) => editor.OnEditorButtonClick(new EditorButtonEventArgs(clicked, cell));
                    textBox.Controls.Add(button);
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && !IsCurrentCellInEditMode && DisplayLayout.Override.AllowDelete == DefaultableBoolean.True)
            {
                DeleteSelectedRows(true);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            if (UpdateMode == UpdateMode.OnRowChangeOrLostFocus && EndEdit())
            {
                UpdateRow(editedRow);
            }
            base.OnLeave(e);
        }

        /// <summary>
        /// Mono fires Enter on the grid's containers again while it makes the grid their active
        /// control; a container that selects the grid on Enter would recurse without this guard.
        /// </summary>
        protected override void Select(bool directed, bool forward)
        {
            if (!selecting)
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

        /// <summary>
        /// Leaving a row commits its edited cell and updates the row; a row whose update is
        /// cancelled (BeforeRowUpdate) stays active.
        /// </summary>
        protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
        {
            if (!reading && CurrentCell != null && rowIndex != CurrentCell.RowIndex && (!EndEdit() || !UpdateRow(editedRow)))
            {
                return false;
            }
            return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!reading)
            {
                AfterSelectChange?.Invoke(this, new AfterSelectChangeEventArgs());
            }
        }

        /// <summary>
        /// A row typed into the grid's new row becomes a new item of the list (IBindingList.AddNew),
        /// with the columns' default values.
        /// </summary>
        protected override void OnUserAddedRow(DataGridViewRowEventArgs e)
        {
            base.OnUserAddedRow(e);
            var bindingList = (IBindingList)list;
            bindingList.ListChanged -= List_ListChanged;
            object item = bindingList.AddNew();
            bindingList.ListChanged += List_ListChanged;
            var row = new UltraGridRow(this, item) { GridRow = base.Rows[e.Row.Index - 1] };
            row.GridRow.Tag = row;
            Rows.Add(row);
            foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns.Where(c => c.PropertyDescriptor != null && c.DefaultCellValue != null))
            {
                column.PropertyDescriptor.SetValue(item, column.DefaultCellValue);
            }
            editedRow = row;
            AfterRowInsert?.Invoke(this, new RowEventArgs(row));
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
            return TypeDescriptor.GetConverter(target).ConvertFrom(null, System.Globalization.CultureInfo.CurrentCulture, value);
        }

        private void AddGridRow(UltraGridRow row)
        {
            row.GridRow = base.Rows[base.Rows.Add()];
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
            base.Rows.Clear();
            Columns.Clear();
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
            InitializeLayout?.Invoke(this, new InitializeLayoutEventArgs(DisplayLayout));
            ApplyLayout();
            InitializeRows();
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

        private UltraGridColumn ColumnOf(DataGridViewColumn gridColumn)
        {
            return DisplayLayout.Bands[0].Columns.FirstOrDefault(c => c.GridColumn == gridColumn);
        }

        private void List_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (reading || IsCurrentCellInEditMode)
            {
                return;
            }
            UltraGridRow row = e.ListChangedType != ListChangedType.ItemChanged ? null
                : base.Rows.Cast<DataGridViewRow>().Select(r => r.Tag as UltraGridRow).FirstOrDefault(r => r != null && r.ListObject == list[e.NewIndex]);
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
            AfterRowUpdate?.Invoke(this, new RowEventArgs(row));
            return true;
        }
    }
}
