/*
 * Shows a presentation's data in an Infragistics grid and ties it to the application-wide
 * presentation context. Initialize stores the delegates and settings and wires the event handlers.
 * The data source is pulled through GetDataSource the first time the grid becomes visible, then
 * initialized and optionally fetched. During layout initialization, columns are sized and styled
 * from the presentation's fields, a button column is added per action, and any saved layout from
 * isolated storage is applied. Selection, activation and focus push the selected and active
 * objects into the shared context; focus also claims that context's refresh and update requests.
 * Row commits are gated by the active object's rule, and commits and deletes are forwarded to
 * UpdateAction and DeleteAction.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Forms;
using Zenvatec.Properties;
using Zenvatec.Rules;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

namespace Zenvatec.Presentation.Windows
{
    public class Grid : UltraGrid, IPresentationControl
    {
        /// <summary>
        /// Created in Grid_InitializeLayout only when the presentation allows Excel export;
        /// ExportToExcel relies on it having been created.
        /// </summary>
        private UltraGridExcelExporter excelExporter;
        private IsolatedStorageFile isolatedStorage;
        private string settingsFileName;

        /// <summary>
        /// When true, Grid_VisibleChanged fetches with Criteria after initializing an unfilled data
        /// source.
        /// </summary>
        public bool ShouldPerformFetch { get; set; }

        /// <summary>
        /// All setup happens in Initialize. Presentation must not be null, because Initialize
        /// subscribes to its InputRequested event.
        /// </summary>
        public Grid(IProviderCatalog providerCatalog,PresentationBase presentation, object dataContext, string title, string key, Action updateAction, Action deleteAction, Func<object> getDataSource, bool shouldPerformFetch, object criteria)
        {
            Initialize(providerCatalog, presentation, dataContext, title, key, updateAction, deleteAction, getDataSource, shouldPerformFetch, criteria);
        }

        #region IPresentationControl Members
        public object PresentationDataSource { get; set; }

        /// <summary>
        /// Compares the clicked cell's column key with each action's Name and runs every matching
        /// action with the row's bound object. Button columns are keyed by action Name in
        /// Grid_InitializeLayout, which is how a click maps back to its action.
        /// </summary>
        protected override void OnClickCellButton(CellEventArgs e)
        {
            base.OnClickCellButton(e);
            foreach (PresentationAction pa in Presentation.Actions)
            {
                if (pa.Name.Equals(e.Cell.Column.Key))
                {
                    pa.Action(e.Cell.Row.ListObject);
                }
            }
        }

        public object Criteria { get; set; }

        public object DataContext { get; set; }

        public Action DeleteAction { get; set; }

        public Func<object> GetDataSource { get; set; }

        public Icon Icon { get; set; }

        public bool IsDirty { get; private set; }

        public string Key { get; set; }

        public PresentationBase Presentation { get; private set; }

        public IProviderCatalog ProviderCatalog { get; set; }

        public string Title { get; set; }

        public Action UpdateAction { get; set; }

        /// <summary>
        /// Stores the arguments before subscribing, because the handlers read Presentation, Key and
        /// the delegates. Calling this more than once subscribes every handler again, so each event
        /// would run its handler twice.
        /// </summary>
        public void Initialize(IProviderCatalog providerCatalog,PresentationBase presentation, object dataContext, string title, string key, Action updateAction, Action deleteAction, Func<object> getDataSource, bool shouldPerformFetch, object criteria)
        {
            ProviderCatalog = providerCatalog;
            Presentation = presentation;
            this.DataContext = dataContext;
            this.Title = title;
            this.Key = key;
            this.UpdateAction = updateAction;
            this.DeleteAction = deleteAction;
            this.GetDataSource = getDataSource;
            this.ShouldPerformFetch = shouldPerformFetch;
            this.Criteria = criteria;

            Dock = DockStyle.Fill;
            AllowDrop = true;

            ContextMenuStrip = new ContextMenuStrip();

            InitializeLayout += new InitializeLayoutEventHandler(Grid_InitializeLayout);
            AfterRowInsert += new RowEventHandler(Grid_AfterRowInsert);
            BeforeRowUpdate += new CancelableRowEventHandler(Grid_BeforeRowUpdate);
            DoubleClickRow += new DoubleClickRowEventHandler(Grid_DoubleClickRow);
            AfterRowsDeleted += new EventHandler(Grid_AfterRowsDeleted);
            InitializeRow += new InitializeRowEventHandler(Grid_InitializeRow);
            MouseDown += new MouseEventHandler(Grid_MouseDown);
            HandleDestroyed += new EventHandler(Grid_HandleDestroyed);
            GotFocus += new EventHandler(Grid_GotFocus);
            AfterSelectChange += new AfterSelectChangeEventHandler(Grid_AfterSelectChange);
            AfterRowActivate += new EventHandler(Grid_AfterRowActivate);
            AfterCellActivate += new EventHandler(Grid_AfterCellActivate);
            VisibleChanged += new EventHandler(Grid_VisibleChanged);

            // Lets the presentation push a value into the active cell by way of EnterValue.
            Presentation.InputRequested += new EventHandler<InputRequestedEventArgs>(presentation_InputRequested);

            // The store is scoped to the user and assembly. Key sits between the resource prefixes
            // and XmlSettingsPrefix, so grids with the same Key read the same layout file.
            isolatedStorage = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
            settingsFileName = Zenvatec.Properties.Resources.SettingsFileNamePrefix + Zenvatec.Properties.Resources.GridSettingsPrefix + Key + Zenvatec.Properties.Resources.XmlSettingsPrefix;
        }
        #endregion

        static void Grid_HandleDestroyed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Acts only when a cell is active and its column key matches a field that allows external
        /// input. InputtingExternally is raised first, then the write goes through
        /// BeginInvokeIfRequired. The lambda reads ActiveCell when it runs rather than when it is
        /// queued, so if activation moves in between, the value lands in the newly active cell.
        /// </summary>
        private void EnterValue(object data)
        {
            if (ActiveCell != null)
            {
                foreach (PresentationField pf in Presentation.Fields)
                {
                    if (pf.IsExternalInputAllowed && pf.Name == ActiveCell.Column.Key)
                    {
                        if (InputtingExternally != null)
                        {
                            InputtingExternally(this, new EventArgs());
                        }
                        this.BeginInvokeIfRequired(new MethodInvoker(() => ActiveCell.SetValue(data, true)));
                    }
                }
            }
        }

        /// <summary>
        /// Raised by EnterValue just before a value is queued for the active cell.
        /// </summary>
        public event EventHandler<EventArgs> InputtingExternally;

        /// <summary>
        /// The editor button's context is cast to the cell being edited. The first field whose name
        /// equals the column key supplies the dialog's default extension, start folder and filter;
        /// with no match the dialog opens with its defaults. Only an OK result writes the chosen
        /// path into the cell.
        /// </summary>
        private void fileBrowserEditor_EditorButtonClick(object sender, EditorButtonEventArgs e)
        {
            OpenFileDialog fileBrowser = new OpenFileDialog();
            UltraGridCell cell = (UltraGridCell)e.Context;
            foreach (PresentationField pf in Presentation.Fields)
            {
                if (pf.Name == cell.Column.Key)
                {
                    fileBrowser.DefaultExt = pf.FileBrowserInfo.DefaultFileExtension;
                    fileBrowser.InitialDirectory = pf.FileBrowserInfo.InitialDirectory;
                    fileBrowser.Filter = pf.FileBrowserInfo.Filter;
                    break;
                }
            }
            if (fileBrowser.ShowDialog() == DialogResult.OK)
            {
                cell.SetValue(fileBrowser.FileName, true);
            }
        }

        /// <summary>
        /// Cell activation, row activation, selection change and focus all call SetContext so the
        /// shared context follows this grid.
        /// </summary>
        private void Grid_AfterCellActivate(object sender, EventArgs e)
        {
            SetContext();
        }

        private void Grid_AfterRowActivate(object sender, EventArgs e)
        {
            SetContext();
        }

        /// <summary>
        /// A field with no Setter is read-only, so its cell in a newly inserted row is disabled.
        /// Cells are looked up by field name, so every field needs a matching column.
        /// </summary>
        private void Grid_AfterRowInsert(object sender, RowEventArgs e)
        {
            foreach (PresentationField field in Presentation.Fields)
            {
                if (field.Setter == null)
                {
                    e.Row.Cells[field.Name].Activation = Activation.Disabled;
                }
            }
        }

        /// <summary>
        /// Runs after rows are removed, whether the user started it or
        /// PresentationContext_UpdateRequested did; DeleteAction must be set or this throws.
        /// </summary>
        private void Grid_AfterRowsDeleted(object sender, EventArgs e)
        {
            DeleteAction();
        }

        /// <summary>
        /// Subscribed only when AllowTemplateRowAdd is on. After a row commits, each field with a
        /// Setter passes its value to its column's default, so the next new row starts with those
        /// values. For example, committing a row with Region "North" makes "North" the default
        /// Region for the next added row.
        /// </summary>
        private void Grid_AfterRowUpdate(object sender, RowEventArgs e)
        {
            foreach (PresentationField field in Presentation.Fields)
            {
                if (field.Setter != null)
                {
                    e.Row.Cells[field.Name].Column.DefaultCellValue = e.Row.Cells[field.Name].Value;
                }
            }
        }

        private void Grid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            SetContext();
        }

        /// <summary>
        /// Checks the rule of the context's active object rather than e.Row's object; SetContext
        /// keeps the two aligned as rows are activated. A broken rule cancels the commit and beeps,
        /// leaving the changes uncommitted. Otherwise UpdateAction runs before the row is written.
        /// </summary>
        private void Grid_BeforeRowUpdate(object sender, CancelableRowEventArgs e)
        {
            IRuleable item = ApplicationContext.PresentationContext.ActiveObject.ToRuleable();
            if (item.Rule.IsBroken)
            {
                e.Cancel = true;
                System.Console.Beep();
            }
            else
            {
                UpdateAction();
            }
        }

        /// <summary>
        /// Presents the double-clicked row's object filling the area, under the parent form's
        /// navigation group. The cast requires the parent form to be a ChildForm.
        /// </summary>
        private void Grid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            object detailObject = e.Row.ListObject;
            string parentNavigationGroup = ((ChildForm)this.GetParentForm()).NavigationGroup;
            ApplicationContext.Present(this, detailObject.GetEntityType(), () => detailObject, this.DataContext, false, null, parentNavigationGroup, DockingLocation.Fill);
        }

        /// <summary>
        /// Assigning, not adding, replaces the context's refresh and update handlers with this
        /// grid's, so only the grid focused most recently answers those requests.
        /// </summary>
        private void Grid_GotFocus(object sender, EventArgs e)
        {
            this.Select();
            ApplicationContext.PresentationContext.RefreshRequested = new EventHandler<PresentationContextRefreshRequestedEventArgs>(PresentationContext_RefreshRequested);
            ApplicationContext.PresentationContext.UpdateRequested = new EventHandler<PresentationContextUpdateRequestedEventArgs>(PresentationContext_UpdateRequested);
            SetContext();
        }

        /// <summary>
        /// Order matters here. Field columns get widths and editors, then action button columns are
        /// added, and then the saved XML layout is loaded. Anything the saved file sets on those
        /// columns replaces the values set above. Value lists, filtering, the column chooser and
        /// the edit permissions are applied after the load, so they come from the presentation and
        /// not from the file.
        /// </summary>
        private void Grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            e.Layout.Override.SupportDataErrorInfo = SupportDataErrorInfo.RowsAndCells;

            foreach (PresentationField pf in Presentation.Fields)
            {
                PresentationField captured = pf;

                // Each field is looked up by name in band 0, so the bound data must expose a
                // column with that name.
                UltraGridColumn uge = DisplayLayout.Bands[0].Columns[captured.Name];
                // Sizes map to fixed widths: Tiny 60, Small 90, Medium 175, Large 300 and Huge
                // 750. Any other value leaves the width as it was.
                switch (captured.Size)
                {
                    case FieldSize.Tiny:
                        uge.Width = 60;
                        break;
                    case FieldSize.Small:
                        uge.Width = 90;
                        break;
                    case FieldSize.Medium:
                        uge.Width = 175;
                        break;
                    case FieldSize.Large:
                        uge.Width = 300;
                        break;
                    case FieldSize.Huge:
                        uge.Width = 750;
                        break;
                }

                // A column is hidden when its field is marked Hidden or when the field is not
                // meant to be shown in grids.
                if (captured.Hidden || !captured.IsShownInGrid)
                {
                    uge.Hidden = true;
                }

                // The default char '\0' means no masking. Any other character installs a masking
                // editor and turns off row filtering for that column.
                if (captured.PasswordCharacter != default(char))
                {
                    // specify an editor that handles passwords
                    UltraTextEditor editor = new UltraTextEditor();
                    editor.PasswordChar = captured.PasswordCharacter;
                    uge.EditorComponent = editor;
                    uge.AllowRowFiltering = DefaultableBoolean.False;
                }

                // A non-empty InitialDirectory is what marks a field as a file path; its "..."
                // button opens the dialog in fileBrowserEditor_EditorButtonClick. If the field
                // also has a password character, this editor replaces the masking one, since both
                // assign EditorComponent.
                if (!string.IsNullOrEmpty(captured.FileBrowserInfo.InitialDirectory))
                {
                    EditorButton fileBrowserEditorButton = new EditorButton("FileBrowser");
                    fileBrowserEditorButton.Text = "...";
                    UltraTextEditor fileBrowserEditor = new UltraTextEditor();
                    fileBrowserEditor.ButtonsRight.Add(fileBrowserEditorButton);
                    fileBrowserEditor.EditorButtonClick += new EditorButtonEventHandler(fileBrowserEditor_EditorButtonClick);
                    uge.EditorComponent = fileBrowserEditor;
                }
            }

            // Each action becomes an unbound button column keyed by its Name, with Caption as the
            // header. Grid_InitializeRow fills its cells with DisplayName, and OnClickCellButton
            // maps clicks back by the same key.
            foreach (PresentationAction pa in Presentation.Actions)
            {
                DisplayLayout.Bands[0].Columns.Add(pa.Name, pa.Caption);
                DisplayLayout.Bands[0].Columns[pa.Name].Style = ColumnStyle.Button;
                DisplayLayout.Bands[0].Columns[pa.Name].ButtonDisplayStyle = ButtonDisplayStyle.Always;
                DisplayLayout.Bands[0].Columns[pa.Name].AllowRowFiltering = DefaultableBoolean.False;

                // Uses the same size-to-width table as the field columns.
                switch (pa.Size)
                {
                    case FieldSize.Tiny:
                        DisplayLayout.Bands[0].Columns[pa.Name].Width = 60;
                        break;
                    case FieldSize.Small:
                        DisplayLayout.Bands[0].Columns[pa.Name].Width = 90;
                        break;
                    case FieldSize.Medium:
                        DisplayLayout.Bands[0].Columns[pa.Name].Width = 175;
                        break;
                    case FieldSize.Large:
                        DisplayLayout.Bands[0].Columns[pa.Name].Width = 300;
                        break;
                    case FieldSize.Huge:
                        DisplayLayout.Bands[0].Columns[pa.Name].Width = 750;
                        break;
                }
            }

            // A FileNotFoundException means no layout has been saved for this Key, and the layout
            // set above stays. Any other exception propagates.
            try
            {
                IsolatedStorageFileStream isolatedStorageFileStream = new IsolatedStorageFileStream(settingsFileName, FileMode.Open, isolatedStorage);
                DisplayLayout.LoadFromXml(isolatedStorageFileStream);
                isolatedStorageFileStream.Close();
            }
            catch (FileNotFoundException)
            { 
            }

            // Runs after the saved layout is loaded, so the file cannot replace these lists. Each
            // field with a selection source gets a Combo built from the provider catalog, and
            // DropDownValidate checks entries against that list.
            foreach (PresentationField pf in Presentation.Fields)
            {
                PresentationField captured = pf;
                UltraGridColumn uge = DisplayLayout.Bands[0].Columns[captured.Name];
                if (captured.SelectionDataSource != null)
                {
                    uge.ValueList = new Combo(ProviderCatalog,captured.SelectionDataSource);
                    uge.Style = ColumnStyle.DropDownValidate;
                }
            }

            // With filtering on, a filter row is shown using colours from user settings, and a
            // separator is drawn after the template add row.
            if (Presentation.AllowFilter)
            {
                DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.True;
                DisplayLayout.Override.FilterUIType = FilterUIType.FilterRow;
                DisplayLayout.Override.FilterRowAppearance.BackColor = Settings.Default.GridFilterRowAppearanceBackColor;
                DisplayLayout.Override.FilterCellAppearanceActive.ForeColor = Settings.Default.GridFilterCellAppearanceActiveForeColor;
                DisplayLayout.Override.FilterRowPrompt = Resources.ClickToFilter;
                DisplayLayout.Override.BorderStyleFilterCell = Infragistics.Win.UIElementBorderStyle.Solid;
                DisplayLayout.Override.BorderStyleFilterRow = Infragistics.Win.UIElementBorderStyle.Solid;
                DisplayLayout.Override.SpecialRowSeparator = SpecialRowSeparator.TemplateAddRow;
                DisplayLayout.Override.SpecialRowSeparatorAppearance.BackColor = Settings.Default.GridSpecialRowSeparatorAppearanceBackColor;
            }
            else
            {
                DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.False;
            }

            // The column chooser button takes the row selector header's place only when the
            // presentation allows it.
            if (Presentation.AllowGridColumnChooser)
            {
                DisplayLayout.ColumnChooserEnabled = DefaultableBoolean.True;
                DisplayLayout.Override.RowSelectorHeaderStyle = RowSelectorHeaderStyle.ColumnChooserButton;
            }
            else
            {
                DisplayLayout.ColumnChooserEnabled = DefaultableBoolean.False;
                DisplayLayout.Override.RowSelectorHeaderStyle = RowSelectorHeaderStyle.SeparateElement;
            }
        
        
            // Without this, excelExporter stays null, so callers should check AllowExportToExcel
            // before calling ExportToExcel.
            if (Presentation.AllowExcelExport)
            {
                excelExporter = new UltraGridExcelExporter();
            }

            // Column defaults are carried forward from committed rows only for presentations that
            // allow template-row adds.
            if (Presentation.AllowTemplateRowAdd)
            {
                this.AfterRowUpdate += new RowEventHandler(Grid_AfterRowUpdate);
            }

            // When adding is allowed, new rows are entered through a fixed add row at the top.
            DisplayLayout.Override.AllowAddNew = this.Presentation.GridSettings.AllowAddNew ? AllowAddNew.FixedAddRowOnTop : AllowAddNew.No;
            DisplayLayout.Override.AllowDelete = this.Presentation.GridSettings.AllowDelete ? DefaultableBoolean.True : DefaultableBoolean.False;
            DisplayLayout.Override.AllowUpdate = this.Presentation.GridSettings.AllowUpdate ? DefaultableBoolean.True : DefaultableBoolean.False;
            DisplayLayout.Override.RowSelectors = DefaultableBoolean.True;
            DisplayLayout.Override.ColumnAutoSizeMode = ColumnAutoSizeMode.VisibleRows;
            DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            DisplayLayout.Override.AllowGroupBy = DefaultableBoolean.True;

            DisplayLayout.Override.ActiveRowAppearance.BackColor = Color.WhiteSmoke;
            DisplayLayout.Override.ActiveRowAppearance.ForeColor = Color.Black;

            // When rows are already bound, the first one is activated and selected so the grid
            // opens with a current row.
            if (Rows.Count >= 1)
            {
                this.Rows[0].Activate();
                this.Rows[0].Selected = true;
            }
        }

        /// <summary>
        /// Runs as each row is initialized and does nothing when there are no actions. For example,
        /// an action named Open with DisplayName "Open..." puts a centred "Open..." in every row's
        /// Open button cell.
        /// </summary>
        private void Grid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            if (Presentation.Actions.Count > 0)
            {
                foreach (UltraGridCell cell in e.Row.Cells)
                {
                    foreach (PresentationAction pa in Presentation.Actions)
                    {
                        if (cell.Column.Key.Equals(pa.Name))
                        {
                            cell.SetValue(pa.DisplayName, false);
                            cell.ButtonAppearance.TextHAlign = HAlign.Center;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A single left click while rows are selected starts a copy drag that carries an ArrayList
        /// of the bound objects of every selected row. DoDragDrop does not return until the drag
        /// ends.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (Selected.Rows.Count > 0)
                {
                    if (e.Clicks == 1)
                    {
                        ArrayList items = new ArrayList();
                        foreach (UltraGridRow row in this.Selected.Rows)
                        {
                            items.Add(row.ListObject);
                        }
                        this.DoDragDrop(items, DragDropEffects.Copy);
                    }
                }
            }
        }

        /// <summary>
        /// Loads data lazily, only when the grid becomes visible and has no data source yet.
        /// GetDataSource supplies the source. An unfilled source is initialized with DataContext
        /// and, if ShouldPerformFetch is true, fetched with Criteria; a filled source is shown as
        /// it is. Once DataSource is set, later visibility changes do nothing here.
        /// </summary>
        private void Grid_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible && this.DataSource == null)
            {
                this.DataSource = GetDataSource();
                if (!this.DataSource.ToBindable().IsFilled)
                {
                    this.DataSource.ToBindable().Initialize(DataContext);
                    if (ShouldPerformFetch)
                    {
                        this.DataSource.ToBindable().Fetch(Criteria);
                    }
                }
            }
        }

        private void InitializeComponent()
        {
            ((ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // Grid
            // 
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Passes the value from the presentation's request on to EnterValue.
        /// </summary>
        void presentation_InputRequested(object sender, InputRequestedEventArgs e)
        {
            EnterValue(e.Value);
        }

        /// <summary>
        /// Reached only while this grid holds the context's refresh handler, set in Grid_GotFocus.
        /// Reloads the bound source, then queues a repaint through BeginInvokeIfRequired.
        /// </summary>
        private void PresentationContext_RefreshRequested(object sender, PresentationContextRefreshRequestedEventArgs e)
        {
            base.DataSource.ToBindable().Refresh();
            this.BeginInvokeIfRequired(new MethodInvoker(() => this.Refresh()));
        }

        /// <summary>
        /// Only Delete acts here; the other known types are no-ops and unknown values throw. Delete
        /// removes the selected rows, the active row among them. The removal then raises
        /// AfterRowsDeleted, which calls DeleteAction.
        /// </summary>
        private void PresentationContext_UpdateRequested(object sender, PresentationContextUpdateRequestedEventArgs e)
        {
            switch (e.UpdateType)
            {
                case UpdateType.Apply:
                    break;
                case UpdateType.Delete:
                    // Selecting the active row includes it in the deletion even when it was active
                    // but not selected. The true argument asks the grid to show its delete
                    // confirmation prompt.
                    if (this.ActiveRow != null)
                    {
                        this.ActiveRow.Selected = true;
                    }
                    this.DeleteSelectedRows(true);
                    break;
                case UpdateType.UpdateAndClose:
                    break;
                case UpdateType.UpdateAndNew:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Asks for a path, adding the .xls extension and confirming overwrites. Exports through
        /// excelExporter, then tries to open the file with its associated program and ignores any
        /// failure to launch it. Cancelling the dialog does nothing. Export errors propagate, and
        /// excelExporter exists only if AllowExcelExport was true when the layout was initialized.
        /// </summary>
        public void ExportToExcel()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.AutoUpgradeEnabled = true;
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.AddExtension = true;
            saveFileDialog.DefaultExt = "xls";
            saveFileDialog.Filter = "Excel files (*.xls)|*.xls|All files (*.*)|*.*";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                excelExporter.Export(this, saveFileDialog.FileName);
                try
                {
                    System.Diagnostics.Process.Start(saveFileDialog.FileName);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Mirrors the presentation flag; checking it before ExportToExcel avoids using an exporter
        /// that was never created.
        /// </summary>
        public bool AllowExportToExcel
        {
            get
            {
                return this.Presentation.AllowExcelExport;
            }
        }

        /// <summary>
        /// Always replaces SelectedObjects with the bound objects of every selected row, which may
        /// be an empty list. Only when a row is active does it also set ActiveObject, set this grid
        /// as ActiveControl and, if a cell is active, set ActiveField to the cell column's property
        /// descriptor. With no active row, the earlier ActiveObject, ActiveControl and ActiveField
        /// stay in the context.
        /// </summary>
        private void SetContext()
        {
            ArrayList selectedObjects = new ArrayList();
            foreach (UltraGridRow row in this.Selected.Rows)
            {
                selectedObjects.Add(row.ListObject);
            }
            ApplicationContext.PresentationContext.SelectedObjects = new ArrayList(selectedObjects);

            if (this.ActiveRow != null)
            {
                ApplicationContext.PresentationContext.ActiveObject = this.ActiveRow.ListObject;
                ApplicationContext.PresentationContext.ActiveControl = this;
                if (this.ActiveCell != null)
                {
                    ApplicationContext.PresentationContext.ActiveField = this.ActiveCell.Column.PropertyDescriptor;
                }
            }
        }

        // cross thread calls
        private delegate void EnterValueDelegate(object o, bool b);
    }
}
