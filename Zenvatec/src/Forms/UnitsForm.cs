/*
 * Hosts a unit grid and keeps three things in step with it: main-form toolbar tools set by the
 * user's role, grid data loaded on activation, and a status-bar count of connected versus
 * disconnected units. Activation subscribes to data-logger sync events and a shared toolbar click,
 * and deactivation removes those subscriptions, so the two handlers must stay balanced. The grid
 * is reloaded again when a sync ends, but only while a form of this type is the active MDI child.
 */
using System;
using System.ComponentModel;
using Zenvatec.Grids;
using Zenvatec.Properties;
using Zenvatec.Security;
using Zenvatec.TapWatch.Connectivity;
using Zenvatec.TapWatch.Shared.Security;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;

namespace Zenvatec.Forms {

    public partial class UnitsForm : TapWatchFormBase {
        #region Constructor
        /// <summary>
        /// Every grid event that can change row contents, deletions or filtering ends in
        /// UpdateStatistics, so the status-bar count follows edits, cancels and filter changes.
        /// </summary>
        public UnitsForm() {
            InitializeComponent();
            Activated += Form_Activated;
            Deactivate += Form_Deactivate;
            Closing += Form_Closing;
            unitGrid.AfterRowCancelUpdate += unitGrid_AfterRowCancelUpdate;
            unitGrid.AfterRowsDeleted += unitGrid_AfterRowsDeleted;
            unitGrid.AfterRowUpdate += unitGrid_AfterRowUpdate;
            unitGrid.AfterRowFilterChanged += unitGrid_AfterRowFilterChanged;
            unitGrid.AllFiltersCleared += unitGrid_AllFiltersCleared;
            unitGrid.TransmitterRegistered += unitGrid_TransmitterRegistered;
        }
        #endregion


        #region Abstract method Implementations
        /// <summary>
        /// Security here only means the toolbar, because InitializeToolbar is where the user's role
        /// is read.
        /// </summary>
        public override void SecureForm(){
            InitializeToolbar();
        }
        internal override string MdiFormTitle {
            get {
                // With no active property, both name and code fall back to empty strings instead
                // of throwing, so the title still formats.
                var propertyName = Context.ActiveProperty != null ? Context.ActiveProperty.Name : string.Empty;
                var propertyCode = Context.ActiveProperty != null ? Context.ActiveProperty.Code : string.Empty;
                return String.Format(Resources.ApplicationTitleSiteSummary, Resources.ApplicationTitleCaption,
                                     propertyName, propertyCode);
            }
        }
        /// <summary>
        /// Does nothing unless the form is an MDI child, since every tool lives on the main form.
        /// </summary>
        internal override void InitializeToolbar(){
            if (MdiParent != null){
                // Disable/enable connect button
                var canEdit = SecurityClient.IsGreaterThan(Role.ViewOnly, Context.ActiveProperty);
                Context.MainForm.ConfigureTool("ConnectTo", true, true);
                Context.MainForm.ConfigureTool("Disconnect", true, true);
                Context.MainForm.ConfigureTool("FileConnectSynchronize", true, true);
                // Delete keeps its first flag true while its second follows canEdit; the import
                // tool takes both flags from canEdit, so a view-only user gets false for both.
                Context.MainForm.ConfigureTool("Delete", true, canEdit, "Delete Units");
                Context.MainForm.ConfigureTool("Export", true, true);
                Context.MainForm.ConfigureTool("ExportBackupFile", true, true);
                Context.MainForm.ConfigureTool("ExportCurrentToExcel", true, true, "Export Unit List");
                Context.MainForm.ConfigureTool("FileImportFromExcel", canEdit, canEdit, "Import Units");
                Context.MainForm.ConfigureTool("New", true, true);
                Context.MainForm.ConfigureTool("ClearGridFilters",true,true);
                ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();

                // NewItem and FileConnectEnableRF differ between roles only in their second flag.
                if (canEdit){
                    Context.MainForm.ConfigureTool("NewItem", true, true, "Unit");
                    Context.MainForm.ConfigureTool("FileConnectEnableRF", true, true);
                }else{
                    Context.MainForm.ConfigureTool("NewItem", true, false, "Unit");
                    Context.MainForm.ConfigureTool("FileConnectEnableRF", true, false);
                }

                Context.MainForm.ToolbarsManager.SetContextMenuUltra(this, "Context");
            }
        }
        #endregion


        #region Callbacks
        /// <summary>
        /// Puts the building, unit and TXID of the most recent registration into the status bar.
        /// </summary>
        private static void unitGrid_TransmitterRegistered(object sender, TransmitterRegisteredEventArgs e) {
            Context.SetStatusMessage(String.Format(Resources.UnitLastRegisteredStatusText, e.BuildingName, e.UnitName, e.TXID));
        }
        #endregion


        #region Event Handlers
        private void Form_Activated(object sender, EventArgs e){
            // Register for events
            Context.MainForm.ToolbarsManager.Tools["FileConnectEnableRF"].ToolClick += UnitsForm_ToolClick;
            // While site forms are still initializing, no data is loaded and no sync events are
            // subscribed.
            if (!Context.InitializingSiteForms){
                using (new WaitCursor()){
                    DataLoggerClient.SyncStarted += Form_SyncStarted;
                    DataLoggerClient.SyncEnded += Form_SyncEnded;
                    unitGrid.SetDataSource();
                    MarkDataSourceInitialized();
                    UpdateStatistics();
                }
            }
            if (MdiParent != null)
                MdiParent.mdiManager.ActiveTab.Settings.TabAppearance.BackColor = Properties.Settings.Default.SiteInfoGroupTabsColor;
        }
        private void Form_SyncStarted(object sender, EventArgs e) {
            unitGrid.DisplayLayout.Bands[0].Columns.ClearUnbound();
        }

        /// <summary>
        /// Forwards the shared main-form tool click to the grid's own handler.
        /// </summary>
        void UnitsForm_ToolClick(object sender, ToolClickEventArgs e) {
            unitGrid.UnitGrid_ToolClick(sender, e);
        }

        private void Form_Closing(object sender, CancelEventArgs e) {
            // Remove any places we may be still referencing the unit list we're about to close.
            unitGrid.OnUnload();
        }
        /// <summary>
        /// Undoes what Form_Activated subscribed, so an inactive form neither reloads on sync nor
        /// reacts to the RF tool.
        /// </summary>
        private void Form_Deactivate(object sender, EventArgs e){
            MarkDataSourceUninitialized();
            DataLoggerClient.SyncStarted -= Form_SyncStarted;
            DataLoggerClient.SyncEnded -= Form_SyncEnded;
            Context.MainForm.ToolbarsManager.Tools["FileConnectEnableRF"].ToolClick -= UnitsForm_ToolClick;
        }
        private void Form_SyncEnded(object syncResult, EventArgs e){
            try {
                // Reloads only if the active MDI child has this form's exact type; otherwise the
                // sync result is ignored here.
                if (MdiParent != null && MdiParent.ActiveMdiChild != null && MdiParent.ActiveMdiChild.GetType() == GetType())
                using (new WaitCursor()){
                        unitGrid.SetDataSource();
                        MarkDataSourceInitialized();
                        UpdateStatistics();
                    }
            }catch(Exception ex){
                // Any failure during reload is shown with its stack trace and is not rethrown.
                TopMostMessageBox.Show(ex.Message + Environment.NewLine + ex.StackTrace);
            }

        }

        // Callbacks
        private void unitGrid_AfterRowCancelUpdate(object sender, RowEventArgs e) {
            UpdateStatistics();
        }
        private void unitGrid_AfterRowFilterChanged(object sender, AfterRowFilterChangedEventArgs e) {
            UpdateStatistics();
        }
        private void unitGrid_AfterRowsDeleted(object sender, EventArgs e) {
            UpdateStatistics();
        }
        private void unitGrid_AfterRowUpdate(object sender, RowEventArgs e) {
            UpdateStatistics();
        }
        private void unitGrid_AllFiltersCleared(object sender, EventArgs e) {
            UpdateStatistics();
        }
        #endregion


        #region Internal methods
        /// <summary>
        /// Skipped during site-form initialization, the same condition under which Form_Activated
        /// skips loading.
        /// </summary>
        internal void UpdateStatistics() {
            if (Context.InitializingSiteForms)
                return;

            var unitsConnected = 0;
            var unitsDisconnected = 0;
            foreach (var row in unitGrid.Rows) {
                // Filtered-out rows are not counted, so the totals describe only the visible rows.
                if (row.IsFilteredOut)
                    continue;
                // A unit counts as disconnected when its serial text is empty, "0", or contains an
                // underscore. For example "" or "0" or "12_3" add to disconnected, while "1234"
                // adds to connected.
                if (string.IsNullOrEmpty(row.Cells[Columns.UnitsTransmitterSerialNumber].Text) || row.Cells[Columns.UnitsTransmitterSerialNumber].Text=="0" || row.Cells[Columns.UnitsTransmitterSerialNumber].Text.Contains("_"))
                    unitsDisconnected++; else unitsConnected++;
            }
            // The format string receives the connected count first and the disconnected count
            // second.
            Context.SetStatisticsMessage(string.Format(Resources.UnitsStatisticsText, unitsConnected, unitsDisconnected));
        }
        #endregion

    }
}
