/*
 * Serves as the base for the site-data tabs of the active property. The constructor docks the
 * supplied grid, keeps the captions for the toolbar and hooks the grid's row events to refresh the
 * entry count. Rows are loaded on demand: activation loads them, and deactivation marks the data
 * source uninitialized. After a sync, FetchData reloads only the form that is the active MDI child
 * and leaves the rest marked for reload. Subclasses pass their grid and captions and may override
 * CanDelete.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Zenvatec.Grids;
using Zenvatec.Security;
using Zenvatec.TapWatch.Connectivity;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Forms
{
    /// <summary>
    /// A tab of the active property's detail that shows one kind of its site data in a grid: it
    /// reads the rows when activated, sets the page's tools and counts the rows in the status bar.
    /// </summary>
    public abstract class SiteDataForm : TapWatchFormBase
    {
        private readonly TapWatchGridBase grid;
        private readonly string newItemCaption;
        private readonly string deleteCaption;
        private readonly string exportCaption;

        /// <summary>
        /// name becomes the grid's control Name and text becomes the form's caption; the three
        /// captions are shown on the NewItem, Delete and ExportCurrentToExcel tools.
        /// </summary>
        internal SiteDataForm(TapWatchGridBase grid, string name, string text, string newItemCaption, string deleteCaption, string exportCaption)
        {
            this.grid = grid;
            this.newItemCaption = newItemCaption;
            this.deleteCaption = deleteCaption;
            this.exportCaption = exportCaption;
            grid.Dock = DockStyle.Fill;
            grid.Name = name;
            Controls.Add(grid);
            Text = text;

            Activated += Form_Activated;
            Deactivate += Form_Deactivate;
            Closing += Form_Closing;
            grid.AfterRowFilterChanged += (sender, e) => UpdateStatusBar();
            grid.AfterRowsDeleted += (sender, e) => UpdateStatusBar();
            // Row updates are included because an edited row can move into or out of the current
            // filter.
            grid.AfterRowUpdate += (sender, e) => UpdateStatusBar();
            grid.AllFiltersCleared += (sender, e) => UpdateStatusBar();
        }

        public override void SecureForm()
        {
            InitializeToolbar();
        }

        internal override string MdiFormTitle
        {
            get { return SiteSummaryForm.SiteTitle; }
        }

        /// <summary>Whether the Delete tool is on: for whoever may edit the site.</summary>
        protected virtual bool CanDelete(bool canEdit)
        {
            return canEdit;
        }

        internal override void InitializeToolbar()
        {
            // The tools belong to the MDI parent.
            if (MdiParent == null) return;

            // True for a role above ViewOnly on the active property; it enables NewItem and is the
            // input to CanDelete.
            bool canEdit = SecurityClient.IsGreaterThan(Role.ViewOnly, Context.ActiveProperty);
            Context.MainForm.ConfigureTool("ConnectTo", true, true);
            Context.MainForm.ConfigureTool("Disconnect", true, true);
            Context.MainForm.ConfigureTool("FileConnectSynchronize", true, true);
            Context.MainForm.ConfigureTool("New", true, true);
            Context.MainForm.ConfigureTool("NewItem", true, canEdit, newItemCaption);
            // ServiceNotesForm overrides CanDelete to require NetworkAdministrator or higher,
            // whatever canEdit is.
            Context.MainForm.ConfigureTool("Delete", true, CanDelete(canEdit), deleteCaption);
            Context.MainForm.ConfigureTool("Export", true, true);
            Context.MainForm.ConfigureTool("ExportCurrentToExcel", true, true, exportCaption);
            Context.MainForm.ConfigureTool("ClearGridFilters", true, true);
            // Runs after the connection tools are configured above, so the connectivity manager
            // gets the last word on whether they are enabled.
            ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();

            Context.MainForm.ToolbarsManager.SetContextMenuUltra(this, "Context");
        }

        internal override void UpdateStatusBar()
        {
            // While site forms initialize, the count is left alone, since the grid may not have
            // its rows yet.
            if (!Context.InitializingSiteForms)
                Context.SetStatisticsMessage(string.Format("# Entries: {0}", grid.Rows.FilteredInRowCount));
        }

        /// <summary>After a sync: the active tab reads its rows again, the others when next activated.</summary>
        internal override void FetchData()
        {
            if (MdiParent != null && MdiParent.ActiveMdiChild == this)
                LoadRows();
            else
                MarkDataSourceUninitialized();
        }

        private void LoadRows()
        {
            // The wait cursor lasts until the using block ends, covering the data load and the
            // count.
            using (new WaitCursor())
            {
                grid.SetDataSource();
                MarkDataSourceInitialized();
                UpdateStatusBar();
            }
        }

        private void Form_Activated(object sender, EventArgs e)
        {
            if (!Context.InitializingSiteForms)
                LoadRows();
        }

        private void Form_Deactivate(object sender, EventArgs e)
        {
            // While another tab is active, the data source reads as not loaded.
            MarkDataSourceUninitialized();
        }

        private void Form_Closing(object sender, CancelEventArgs e)
        {
            // Lets the grid run its unload step before the form closes.
            grid.OnUnload();
        }
    }
}
