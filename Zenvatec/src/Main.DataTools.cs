/*
 * Runs the main window's own events and the File and Edit menu tools, which act on the active
 * child window or the active property. Closing asks, in order, for exit confirmation and then
 * about each window's unsaved edits, and only then calls CheckCancelScheduler and drops every
 * manual connection. The data tools read and write the cache database through TapWatchDataContext:
 * Excel export, Excel unit import, the installation summary and the TapWatch 2 import. Backup and
 * restore both point a CacheDB at the chosen file through BackupFile, and both move a property's
 * rows with CopySite in SiteTables order. After an import or restore, RefreshOpenForms makes the
 * open windows read their data again.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Infragistics.Documents.Excel;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Infragistics.Win.UltraWinToolbars;
using Zenvatec.Forms;
using Zenvatec.Grids;
using Zenvatec.Security;
using Zenvatec.TapWatch.Connectivity;
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch2Import;
using Columns = Zenvatec.Properties.Columns;
using ExportExcelFileNames = Zenvatec.Properties.ExportExcelFileNames;
using Resources = Zenvatec.Properties.Resources;

namespace Zenvatec
{
    /// <summary>
    /// The Main window's own events, its check for unsaved edits, the text editing tools and the
    /// data tools: Excel export and import, backup and restore, the installation summary and the
    /// TapWatch 2 import.
    /// </summary>
    public partial class Main : Form
    {
        /// <summary>The tables of a property's site, in the order that their rows can be inserted.</summary>
        private static readonly Type[] SiteTables = { typeof(Property), typeof(Building), typeof(Unit), typeof(Meter), typeof(Transmitter),
            typeof(Repeater), typeof(ServiceNote), typeof(CheckinState), typeof(TransmitterPeriodicState), typeof(DataLoggerMessage) };

        private void Main_Load(object sender, EventArgs e)
        {
            // The program opens on the Properties page.
            ((StateButtonTool)ToolbarsManager.Tools["GoProperties"]).Checked = true;
        }

        private void Main_Shown(object sender, EventArgs e)
        {
            // Shown fires after the window is first displayed, so the startup update check, when
            // it is turned on, runs with the main window already on screen.
            if (Program.CheckForUpdateOnStartup) Program.CheckForNewerTW3Version(false, 0);
        }

        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The exit prompt is shown only for a close by the user, not when the toolbar's Exit
            // started the close and not when Program.DoNotPromptForExit is set; any answer but Yes
            // cancels the close.
            if (e.CloseReason == CloseReason.UserClosing && !ToolbarExit && !Program.DoNotPromptForExit
                && TopMostMessageBox.Show(Resources.ExitApplicationConfirmText, Resources.ExitApplicationConfirmCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                e.Cancel = true;
                return;
            }
            // A toolbar exit also skips the unsaved-edit check. Otherwise a Cancel from
            // RaiseCheckDirtyFormsEvent keeps the window open, and windows whose edits were
            // already saved or dropped before that Cancel stay that way.
            if (!ToolbarExit && RaiseCheckDirtyFormsEvent())
            {
                e.Cancel = true;
                return;
            }
            IsClosing = true;
            CheckCancelScheduler();
            ManualConnectivityManager.DisconnectAll();
        }

        /// <summary>F5 reads the active window's data anew.</summary>
        private void Main_KeyDown(object sender, KeyEventArgs e)
        {
            TapWatchFormBase form = ActiveMdiChild as TapWatchFormBase;
            // Only F5 over a TapWatchFormBase child is handled. Other keys, or F5 while another
            // kind of window is active, pass on with Handled left false.
            if (e.KeyCode != Keys.F5 || form == null) return;
            Context.SetStatusMessage(Resources.RefreshingGridText);
            form.FetchData();
            Context.SetStatusMessage(Resources.RefreshingGridCompleteText);
            e.Handled = true;
        }

        /// <summary>
        /// The File menu's data tools are enabled for what the active window holds (the property
        /// list enables its installation summary and Fix Tx IDs as its active property changes).
        /// </summary>
        private void Main_BeforeToolDropdown(object sender, BeforeToolDropdownEventArgs e)
        {
            // Backup needs an active property and export needs a visible grid found through
            // ActiveGrid; this handler sets only these two tools.
            ConfigureToolEnabled("ExportBackupFile", Context.ActiveProperty != null);
            ConfigureToolEnabled("ExportCurrentToExcel", ActiveGrid != null);
        }

        /// <summary>The Edit menu's text tools are enabled for the focused text box.</summary>
        private void Main_BeforeEditToolDropdown(object sender, BeforeToolDropdownEventArgs e)
        {
            TextBox textBox = ActiveTextBox;
            bool editable = textBox != null && !textBox.ReadOnly;
            bool selected = textBox != null && textBox.SelectionLength > 0;
            ConfigureToolEnabled("Cut", editable && selected);
            // Copy needs only a selection, so it works in a read-only box. Cut and Delete also
            // need the box to be editable, and Paste needs an editable box and text on the
            // clipboard but no selection.
            ConfigureToolEnabled("Copy", selected);
            ConfigureToolEnabled("DeleteText", editable && selected);
            ConfigureToolEnabled("Paste", editable && Clipboard.ContainsText());
        }

        /// <summary>The keys were changed: the scheduler tool and the open windows follow them, once the keys are reloaded.</summary>
        private void SecurityClient_SecurityContextChanged(object sender, EventArgs e)
        {
            // BeginInvoke queues the work on this window's UI thread and returns at once, so the
            // scheduler tool and the child windows are touched on their own thread after the
            // current handler ends.
            this.BeginInvoke(new MethodInvoker(() =>
            {
                CheckIfSchedulerDisabled();
                foreach (Form child in MdiChildren)
                {
                    if (child is TapWatchFormBase) ((TapWatchFormBase)child).FetchData();
                }
            }));
        }

        /// <summary>
        /// Asks what to do with the unsaved edits of each window (its listeners of
        /// CancelableSaveCheck first): save them, drop them, or keep them and stop. True when the
        /// user chose to stop.
        /// </summary>
        private bool RaiseCheckDirtyFormsEvent()
        {
            // Listeners of CancelableSaveCheck run first, and if any of them sets Cancel, the
            // close stops before any window is asked.
            CancelEventArgs check = new CancelEventArgs();
            if (CancelableSaveCheck != null) CancelableSaveCheck(this, check);
            if (check.Cancel) return true;
            foreach (Form child in MdiChildren)
            {
                TapWatchFormBase form = child as TapWatchFormBase;
                if (form == null || !form.IsDirty) continue;
                // There is one question per dirty window. Yes saves through UpdateData, No drops
                // the edits, and both mark the window clean so it is not asked again. Cancel
                // returns at once and leaves the windows not yet reached untouched.
                DialogResult answer = TopMostMessageBox.Show(Resources.ChildFormCloseMessageText, Resources.ChildFormCloseMessageCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel) return true;
                if (answer == DialogResult.Yes) form.UpdateData();
                form.MarkClean();
            }
            return false;
        }

        private TextBox ActiveTextBox
        {
            // This is null when no child is active or its active control is not a TextBox, which
            // turns every text tool into a no-op.
            get { return ActiveMdiChild == null ? null : ActiveMdiChild.ActiveControl as TextBox; }
        }

        private void CutText()
        {
            if (ActiveTextBox != null) ActiveTextBox.Cut();
        }

        private void CopyText()
        {
            if (ActiveTextBox != null) ActiveTextBox.Copy();
        }

        private void DeleteText()
        {
            // Setting SelectedText to empty removes the selected text without putting it on the
            // clipboard, unlike Cut.
            if (ActiveTextBox != null) ActiveTextBox.SelectedText = string.Empty;
        }

        /// <summary>The first grid of the active window.</summary>
        private UltraGrid ActiveGrid
        {
            get { return ActiveMdiChild == null ? null : FindGrid(ActiveMdiChild); }
        }

        private static UltraGrid FindGrid(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                // The search is depth-first: a control that is not a grid is searched inside,
                // while a hidden grid is skipped without searching into it. The first visible grid
                // in control order wins.
                UltraGrid grid = control as UltraGrid ?? FindGrid(control);
                if (grid != null && grid.Visible) return grid;
            }
            return null;
        }

        /// <summary>
        /// Writes the active window's grid, as it shows its rows, to an Excel workbook that the user
        /// names (by default the grid's export name and today's date).
        /// </summary>
        private void ExportCurrentToExcel()
        {
            UltraGrid grid = ActiveGrid;
            if (grid == null) return;
            string name = grid.GetType().Name;
            // A trailing "Grid" is cut from the type name; for example, RepeaterGrid gives
            // Repeater, and a name without that ending is kept whole.
            name = name.EndsWith("Grid") ? name.Substring(0, name.Length - 4) : name;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = Resources.ExcelExportFileFilter;
            dialog.DefaultExt = Resources.ExcelExportFileExtension;
            // The resource lookup tries the plural first, then the name itself, and falls back to
            // the bare name. For Repeater it tries Repeaters, then Repeater, and appends an
            // underscore, the date in the resource's DateFormat and the Excel extension.
            dialog.FileName = (ExportExcelFileNames.ResourceManager.GetString(name + "s") ?? ExportExcelFileNames.ResourceManager.GetString(name) ?? name)
                + "_" + DateTime.Now.ToString(ExportExcelFileNames.DateFormat) + Resources.ExcelExportFileExtension;
            if (dialog.ShowDialog() != DialogResult.OK) return;
            Context.SetStatusMessage(Resources.ExportingToExcelText);
            new UltraGridExcelExporter().Export(grid, dialog.FileName);
            Context.SetStatusMessage(dialog.FileName);
        }

        /// <summary>
        /// Adds the units of an Excel sheet to the active property: each row names a building and
        /// a unit (with the units grid's column headers), shown first for the user to accept.
        /// Buildings are made when new; units already there are kept.
        /// </summary>
        private void ImportFromExcel()
        {
            // Units are added only to the active property, so without one the user gets just a
            // message.
            if (Context.ActiveProperty == null)
            {
                TopMostMessageBox.Show(Resources.NoPropertySelectedText);
                return;
            }
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = Resources.ImportExcelInvalidColumnNamesText;
            dialog.Filter = "Excel workbooks (*.xlsx;*.xls)|*.xlsx;*.xls";
            if (dialog.ShowDialog() != DialogResult.OK) return;

            DataTable table;
            try
            {
                // Only the first sheet is read, and it must hold both the building column and the
                // unit column. A missing workbook, sheet or column is thrown here, so one catch
                // reports it along with the reader's own failures.
                DataSet workbook = ExcelUtilities.ImportFromExcel(dialog.FileName, true);
                table = workbook == null || workbook.Tables.Count == 0 ? null : workbook.Tables[0];
                if (table == null || !table.Columns.Contains(Columns.UnitsBuildingName) || !table.Columns.Contains(Columns.UnitsUnitName))
                    throw new InvalidOperationException(Resources.ImportExcelInvalidColumnNamesText + ": " + Columns.UnitsBuildingName + ", " + Columns.UnitsUnitName);
            }
            catch (Exception ex)
            {
                TopMostMessageBox.Show(Resources.CannotImportFromExcelText + " " + ex.Message, Resources.CannotImportFromExcelCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The sheet is shown unchanged for review, and only OK from the import button goes on.
            // The form is disposed when the using block ends.
            using (DataGridViewForm = new GenericDataGridViewForm())
            {
                DataGridViewForm.Text = Resources.ImportUnitsCaption;
                DataGridViewForm.GenericDataGridView.DataSource = table;
                DataGridViewForm.EzIpImportButton.DialogResult = DialogResult.OK;
                if (DataGridViewForm.ShowDialog() != DialogResult.OK)
                {
                    Context.SetStatusMessage(Resources.ImportUnitsCancelledByUserText);
                    return;
                }
            }

            Context.SetStatusMessage(Resources.ImportingFromExcelText);
            using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
            {
                // The property is read again in this data context, so that the new buildings and
                // units are saved by this context's SubmitChanges.
                Property property = dataContext.Properties.First(p => p.ID == Context.ActiveProperty.ID);
                for (int row = 0; row < table.Rows.Count; row++)
                {
                    // Cells are converted to strings and trimmed, so a DBNull cell becomes empty
                    // and is caught by the blank check below.
                    string buildingName = Convert.ToString(table.Rows[row][Columns.UnitsBuildingName]).Trim();
                    string unitName = Convert.ToString(table.Rows[row][Columns.UnitsUnitName]).Trim();
                    if (buildingName.Length == 0 || unitName.Length == 0)
                    {
                        // The row shown is row + 2, so table row 0 is reported as 2, the sheet
                        // line under its header. Returning here skips SubmitChanges, so none of
                        // the sheet's rows are saved, not even those before the blank one.
                        TopMostMessageBox.Show(string.Format(Resources.Main_ImportFromExcel_Building_and_Unit_in_row__0__are_required_and_cannot_be_left_blank_, row + 2),
                            Resources.CannotImportFromExcelCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // Names match exactly after trimming. A building that is not found is created,
                    // and a unit is created only when its building has no unit of that name.
                    Building building = property.Buildings.FirstOrDefault(b => b.Name == buildingName) ?? TapWatch.Databases.Initializers.EntityUtility.CreateBuilding(property, buildingName);
                    if (!building.Units.Any(u => u.Name == unitName)) TapWatch.Databases.Initializers.EntityUtility.CreateUnit(property.ID, building, unitName);
                }
                // Modified is stamped in UTC and saved together with the new rows in one
                // SubmitChanges.
                property.Modified = DateTime.UtcNow;
                dataContext.SubmitChanges();
            }
            Context.SetStatusMessage(Resources.ImportFromExcelUnitsAddedText);
            RefreshOpenForms();
        }

        private void RefreshOpenForms()
        {
            foreach (Form child in MdiChildren)
            {
                // Every TapWatchFormBase child reads its data again, and a UnitsForm gets a
                // further refresh only when it is the active window.
                if (child is TapWatchFormBase) ((TapWatchFormBase)child).FetchData();
                UnitsForm units = child as UnitsForm;
                if (units != null && units == ActiveMdiChild)
                {
                    // The units page has no FetchData: it reads its units when it is activated.
                    units.unitGrid.SetDataSource();
                    units.UpdateStatistics();
                }
            }
        }

        /// <summary>
        /// Writes the active property's site to a backup file (a cache database of its own) that
        /// the user names, in the backup folder by default.
        /// </summary>
        private void Backup()
        {
            Property property = Context.ActiveProperty;
            if (property == null) return;
            // Only a property that the current security keys can access is backed up.
            if (!SecurityClient.CanAccess(property.ID, property.NetworkKey))
            {
                TopMostMessageBox.Show(Resources.CannotBackupPropertyNotInNetworkText, Resources.CannotBackupPropertyNotInNetworkCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The default folder comes from the backup connection settings and is created if it is
            // missing, so the dialog can open in it.
            string folder = new CacheDB(Program.BackupConnectionSettings).DataDirectory;
            Directory.CreateDirectory(folder);
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.InitialDirectory = folder;
            // The default name is the property's code (or its name when the code is null), a
            // space, the local time as yyyyMMdd-HHmmss and .sdf.
            dialog.FileName = string.Format("{0} {1:yyyyMMdd-HHmmss}.sdf", property.Code ?? property.Name, DateTime.Now);
            dialog.Filter = "TapWatch Backup Files (*.sdf)|*.sdf";
            if (dialog.ShowDialog() != DialogResult.OK) return;
            Context.SetStatusMessage(Resources.CreatingBackupText);
            // An existing file at the chosen path is deleted first, so BackupSite builds its
            // database on an empty path rather than over the old file.
            if (File.Exists(dialog.FileName)) File.Delete(dialog.FileName);
            BackupSite(property.ID, dialog.FileName);
            Context.SetStatusMessage(Resources.BackupCompleteText);
        }

        /// <summary>Writes a property's site from the cache database into a new backup file.</summary>
        private static void BackupSite(Guid propertyID, string fileName)
        {
            // The file's database is built before the two contexts open; the cache is then the
            // source of CopySite and the new file its target.
            CacheDB backup = BackupFile(fileName);
            backup.Build();
            using (TapWatchDataContext from = Context.GetCacheDataContext())
            using (TapWatchDataContext to = backup.GetDataContext())
                CopySite(from, to, propertyID);
        }

        private static CacheDB BackupFile(string fileName)
        {
            // The shared backup settings are cloned, so pointing them at this file leaves
            // Program.BackupConnectionSettings as it was. For example, D:\Backups\Oak.sdf gives
            // Folder D:\Backups and DBName Oak.sdf; a relative name is first resolved against the
            // current directory.
            ConnectionSettings settings = (ConnectionSettings)Program.BackupConnectionSettings.Clone();
            settings.Folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
            settings.FolderPath = string.Empty;
            settings.DBName = Path.GetFileName(fileName);
            return new CacheDB(settings);
        }

        /// <summary>
        /// Puts the property of a backup file that the user picks back into the cache database, in
        /// place of its copy there (which is kept in TempBackupFilename until the restore is done).
        /// </summary>
        private void RestoreFromBackup()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitialDirectory = new CacheDB(Program.BackupConnectionSettings).DataDirectory;
            dialog.Filter = "TapWatch Backup Files (*.sdf)|*.sdf|All Files (*.*)|*.*";
            if (dialog.ShowDialog() != DialogResult.OK) return;

            using (TapWatchDataContext backup = BackupFile(dialog.FileName).GetDataContext())
            {
                // A file with no database, or a database with no property, is refused; when there
                // is a property, only the first one in the file is restored.
                Property property = backup.DatabaseExists() ? backup.Properties.FirstOrDefault() : null;
                if (property == null)
                {
                    TopMostMessageBox.Show(Resources.BackupFileIsEmptyText, Resources.InvalidBackupFileText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (!SecurityClient.CanAccess(property.ID, property.NetworkKey))
                {
                    TopMostMessageBox.Show(Resources.CannotRestorePropertyNotInNetworkText, Resources.CannotRestorePropertyNotInNetworkCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Program.StatusFormOutput(new SyncStatusChangedEventArgs(Resources.CommittingRestoreText));
                bool existing;
                using (TapWatchDataContext cache = Context.GetCacheDataContext())
                    existing = cache.Properties.Any(p => p.ID == property.ID);
                // TempBackupFilename is reset first, so it stays null when there is nothing to
                // save aside.
                TempBackupFilename = null;
                if (existing)
                {
                    // The temporary copy gets a name that is unique to this restore (a new GUID
                    // without dashes). The cached site is then deleted, so the restored rows can
                    // be inserted with the same keys.
                    TempBackupFilename = Path.Combine(Path.GetTempPath(), "TapWatchRestore" + Guid.NewGuid().ToString("N") + ".sdf");
                    BackupSite(property.ID, TempBackupFilename);
                    Property.Delete(property.ID, Program.ApplicationConnectionSettings);
                }
                try
                {
                    // CopySite saves table by table, so a failure can leave part of the site in
                    // the cache. The catch deletes that part and, when a copy was saved aside,
                    // puts that site back before the exception goes on to the caller.
                    using (TapWatchDataContext cache = Context.GetCacheDataContext())
                        CopySite(backup, cache, property.ID);
                }
                catch
                {
                    // The property goes back to what it was before the restore.
                    Property.Delete(property.ID, Program.ApplicationConnectionSettings);
                    if (existing)
                    {
                        using (TapWatchDataContext temp = BackupFile(TempBackupFilename).GetDataContext())
                        using (TapWatchDataContext cache = Context.GetCacheDataContext())
                            CopySite(temp, cache, property.ID);
                    }
                    throw;
                }
            }
            Context.SetStatusMessage(Resources.RestoreCompleteText);
            RefreshOpenForms();
        }

        /// <summary>
        /// Copies a property's rows, table by table, from one cache database to another, with the
        /// values of their mapped columns.
        /// </summary>
        private static void CopySite(DataContext from, DataContext to, Guid propertyID)
        {
            foreach (Type type in SiteTables)
            {
                // The filter is built as an expression tree because the row type is known only at
                // run time. The Property table is filtered on ID and every other table on
                // PropertyID, and both are compared as Guid?, so nullable and non-nullable keys
                // fit one comparison.
                IQueryable table = from.GetTable(type);
                ParameterExpression row = Expression.Parameter(type, "row");
                Expression key = Expression.Convert(Expression.Property(row, type == typeof(Property) ? "ID" : "PropertyID"), typeof(Guid?));
                LambdaExpression ofProperty = Expression.Lambda(Expression.Equal(key, Expression.Constant(propertyID, typeof(Guid?))), row);
                // Calling Queryable.Where through the table's own provider puts the filter into
                // the query that the source data context runs.
                IQueryable rows = table.Provider.CreateQuery(Expression.Call(typeof(Queryable), "Where", new[] { type }, table.Expression, ofProperty));
                // Only persistent members that are not associations are copied, so each copy
                // carries its foreign key values but holds no related objects.
                MetaDataMember[] columns = from.Mapping.GetTable(type).RowType.PersistentDataMembers.Where(m => !m.IsAssociation).ToArray();
                ITable target = to.GetTable(type);
                foreach (object source in rows)
                {
                    // Each copy is a new instance made through the type's parameterless
                    // constructor and filled column by column from the source row.
                    object copy = Activator.CreateInstance(type);
                    foreach (MetaDataMember column in columns) column.MemberAccessor.SetBoxedValue(ref copy, column.MemberAccessor.GetBoxedValue(source));
                    target.InsertOnSubmit(copy);
                }
                // Changes are submitted after each table, so each table is saved before the next
                // one is read. An exception stops the copy, with the earlier tables already saved
                // in the target.
                to.SubmitChanges();
            }
        }

        /// <summary>
        /// Writes the active property's installation (its units with their meters and
        /// transmitters, and its repeaters) to _{property}_Installation_Summary.xlsx in a folder that
        /// the user picks.
        /// </summary>
        private void CreateInstallationSummary(ReportsForm reportsForm)
        {
            if (Context.ActiveProperty == null)
            {
                TopMostMessageBox.Show(Resources.NoPropertySelectedText);
                return;
            }
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = Resources.InsallationSummaryExportDataDirectoryDialogDescription;
            if (dialog.ShowDialog() != DialogResult.OK) return;
            // The file name is InstallationSummaryFilename formatted with the property's name,
            // plus the Excel extension, placed in the chosen folder.
            string fileName = Path.Combine(dialog.SelectedPath, string.Format(Resources.InstallationSummaryFilename, Context.ActiveProperty.Name) + Resources.ExcelExportFileExtension);
            WriteInstallationSummary(Context.ActiveProperty.ID, fileName);
            Context.SetStatusMessage(fileName);
            // When a reports window is given, it takes the file name without its folder as its
            // title.
            if (reportsForm != null) reportsForm.Text = Path.GetFileName(fileName);
        }

        private static void WriteInstallationSummary(Guid propertyID, string fileName)
        {
            Workbook workbook = new Workbook();
            using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
            {
                Property property = dataContext.Properties.First(p => p.ID == propertyID);
                // The units sheet is named after the unit column header. Row 0 holds the headers,
                // so data starts at row 1.
                Worksheet units = workbook.Worksheets.Add(Columns.UnitsUnitName);
                string[] headers = { Columns.UnitsBuildingName, Columns.UnitsUnitName, Columns.UnitsMeterSerialNumber, Columns.UnitsMeterModel,
                    Columns.UnitsMeterUtilityType, Columns.UnitsTransmitterSerialNumber, Columns.UnitsTransmitterModel, Columns.UnitsNotes };
                for (int c = 0; c < headers.Length; c++) units.Rows[0].Cells[c].Value = headers[c];
                int r = 1;
                foreach (Building building in property.Buildings.OrderBy(b => b.Name))
                {
                    foreach (Unit unit in building.Units.OrderBy(u => u.Name))
                    {
                        // DefaultIfEmpty yields one null meter for a unit without meters, so that
                        // unit still gets a row with empty meter and transmitter cells. A unit
                        // with three meters gets three rows.
                        foreach (Meter meter in unit.Meters.DefaultIfEmpty())
                        {
                            // The transmitter is the property's first transmitter whose MeterID is
                            // this meter's ID. Null-conditional access leaves a cell null for any
                            // missing meter, transmitter, model or type.
                            Transmitter transmitter = meter == null ? null : property.Transmitters.FirstOrDefault(t => t.MeterID == meter.ID);
                            object[] values = { building.Name, unit.Name, meter?.SerialNumber, meter?.MeterModel?.Name, meter?.UtilityType?.Name,
                                transmitter?.SerialNumber, transmitter?.TransmitterModel?.Name, meter?.Note };
                            for (int c = 0; c < values.Length; c++) units.Rows[r].Cells[c].Value = values[c];
                            r++;
                        }
                    }
                }
                Worksheet repeaters = workbook.Worksheets.Add(ExportExcelFileNames.Repeaters);
                string[] repeaterHeaders = { Columns.RepeatersSerialNumber, Columns.RepeatersLocation, Columns.RepeatersModel };
                for (int c = 0; c < repeaterHeaders.Length; c++) repeaters.Rows[0].Cells[c].Value = repeaterHeaders[c];
                r = 1;
                foreach (Repeater repeater in property.Repeaters.OrderBy(x => x.SerialNumber))
                {
                    // The model is looked up only for a repeater that has a NetworkModelID;
                    // otherwise the model cell stays empty.
                    NetworkModel model = repeater.NetworkModelID.HasValue ? dataContext.NetworkModels.FirstOrDefault(m => m.ID == repeater.NetworkModelID) : null;
                    object[] values = { repeater.SerialNumber, repeater.Location, model?.Name };
                    for (int c = 0; c < values.Length; c++) repeaters.Rows[r].Cells[c].Value = values[c];
                    r++;
                }
            }
            // The workbook is saved after the data context is disposed, because every cell already
            // holds its value.
            workbook.Save(fileName);
        }

        /// <summary>
        /// Imports the properties of a TapWatch 2 data folder (its TWMain.mdb, through the Jet OLE
        /// DB provider) that the user ticks, on the user's network. Jet runs in 32-bit processes only.
        /// </summary>
        private void ImportTapWatch2File()
        {
            // The 64-bit check comes before any dialog, so the user does not pick a folder that
            // could not be read.
            if (Environment.Is64BitProcess)
            {
                TopMostMessageBox.Show(Resources.CannotImportTW2On64BitMachineText, Resources.TapWatch2ImportStatus, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = Resources.TapWatch2ImportDataDirectoryDialogDescription;
            if (dialog.ShowDialog() != DialogResult.OK) return;
            // Status messages from the import settings go to the status bar. The network key is
            // null when no access key is loaded, and then the new properties get no NetworkKey.
            TapWatch2ImportSettings settings = new TapWatch2ImportSettings(s => Context.SetStatusMessage(s.StatusMessage));
            settings.NetworkKey = SecurityClient.AccessKey == null ? null : SecurityClient.AccessKey.NetworkKey;
            settings.DataDirectory = dialog.SelectedPath;
            // A folder that the settings reject is refused before any properties are listed.
            if (!settings.IsDataDirectoryValid)
            {
                TopMostMessageBox.Show(Resources.InvalidDirectoryMessage, Resources.InvalidDirectoryCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            using (DataGridViewForm = new GenericDataGridViewForm())
            {
                DataGridViewForm.Text = Resources.TapWatch2ImportInstructions;
                // The grid is made editable so the user can tick each property's Import box.
                // Leaving with anything but OK, or with settings.CanImport false, cancels the
                // import.
                DataGridViewForm.GenericDataGridView.ReadOnly = false;
                DataGridViewForm.GenericDataGridView.DataSource = settings.AvailableProperties;
                DataGridViewForm.EzIpImportButton.DialogResult = DialogResult.OK;
                if (DataGridViewForm.ShowDialog() != DialogResult.OK || !settings.CanImport)
                {
                    Context.SetStatusMessage(Resources.TapWatch2ImportCancelledStatusMessage);
                    return;
                }
            }
            settings.SyncStatus(new SyncStatusChangedEventArgs(Resources.TapWatch2ImportStartingStatusMessage));
            using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
            {
                // Only ticked properties are created, each with its name, city, state and time
                // zone from the TapWatch 2 data, and all of them are saved by one SubmitChanges.
                foreach (AvailableProperty available in settings.AvailableProperties.Where(p => p.Import))
                {
                    Property property = TapWatch.Databases.Initializers.EntityUtility.CreateProperty(available.Name, available.Name);
                    property.City = available.City;
                    property.State = available.State;
                    property.DataLoggerTimeZone = available.TimeZone;
                    property.NetworkKey = settings.NetworkKey == null ? (Guid?)null : settings.NetworkKey.ID;
                    dataContext.Properties.InsertOnSubmit(property);
                }
                dataContext.SubmitChanges();
            }
            settings.SyncStatus(new SyncStatusChangedEventArgs(Resources.TapWatch2ImportCompletedStatusMessage));
            // The count in the completion message comes from settings.PropertiesToImport.
            TopMostMessageBox.Show(string.Format(Resources.TapWatch2ImportCompleteMessage, settings.PropertiesToImport), Resources.TapWatch2ImportCompleteCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            RefreshOpenForms();
        }
    }
}
