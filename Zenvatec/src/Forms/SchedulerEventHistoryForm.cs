/*
 * Hosts the scheduler event history grid as an MDI tab. Each activation reloads the grid and marks
 * its data source initialized, except while site forms initialize. It then refreshes the event
 * count and colours the active tab. Grid events that can change the visible rows go through
 * RowStateChanged to UpdateStatusBar. UpdateStatusBar writes the filtered-in count only when a
 * SchedulerEventHistoryForm owns the active MDI tab.
 */
using System;
using Zenvatec.Grids;
using Zenvatec.Properties;

namespace Zenvatec.Forms
{
    /// <summary>
    /// Window that hosts the scheduler event history grid, keeps the status bar event count
    /// current and sets which toolbar tools are on while the window is active.
    /// </summary>
    public class SchedulerEventHistoryForm : TapWatchFormBase
    {
        /// <summary>
        /// Public, so code outside the form can reach the grid directly.
        /// </summary>
        public SchedulerEventHistoryGrid schedulerEventHistoryGrid;
        private System.ComponentModel.IContainer components = null;

        public SchedulerEventHistoryForm()
        {
            InitializeComponent();
            this.Activated += new EventHandler(SchedulerEventHistoryForm_Activated);
            // Every event that can change which rows are visible updates the "# Events" count.
            this.schedulerEventHistoryGrid.AfterRowFilterChanged += new Infragistics.Win.UltraWinGrid.AfterRowFilterChangedEventHandler(this.RowStateChanged);
            this.schedulerEventHistoryGrid.AfterRowsDeleted += new EventHandler(this.RowStateChanged);
            this.schedulerEventHistoryGrid.AllFiltersCleared += new EventHandler<EventArgs>(this.RowStateChanged);
            // InitializeLayout is included so the count is written once the grid first lays out
            // its bound rows.
            this.schedulerEventHistoryGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.RowStateChanged);
        }

        public override void SecureForm()
        {
            // For this page, securing the form only means setting up its toolbar tools.
            this.InitializeToolbar();
        }

        internal override string MdiFormTitle
        {
            get { return string.Format(Resources.ApplicationTitleScheduler, Resources.ApplicationTitleCaption); }
        }

        internal override void InitializeToolbar()
        {
            // Toolbar tools belong to the main MDI window.
            if (this.MdiParent != null)
            {
                Context.MainForm.ConfigureTool("Disconnect", true, true);
                // The fourth argument sets the tool's caption for this page; tools without it keep
                // their own caption.
                Context.MainForm.ConfigureTool("Delete", true, true, "Delete History");
                Context.MainForm.ConfigureTool("Export", true, true);
                Context.MainForm.ConfigureTool("ExportCurrentToExcel", true, true, "Export Event History");
                Context.MainForm.ConfigureTool("ClearGridFilters", true, true);
                Context.MainForm.ConfigureTool("RunAppointmentEventNext", true, true);

                // Attaches the toolbars manager's "Context" menu to this form.
                Context.MainForm.ToolbarsManager.SetContextMenuUltra(this, "Context");
            }
        }

        internal override void UpdateStatusBar()
        {
            // Only the form on the active tab writes the count, and not while the site forms start.
            if (!Context.InitializingSiteForms && this.MdiParent != null
                && this.MdiParent.mdiManager.ActiveTab != null && this.MdiParent.mdiManager.ActiveTab.Form is SchedulerEventHistoryForm
                && schedulerEventHistoryGrid != null && schedulerEventHistoryGrid.Rows != null)
            {
                // FilteredInRowCount counts only rows that pass the current filters: with 40
                // events and a filter hiding 15, the bar reads "# Events: 25".
                Context.SetStatisticsMessage(string.Format("# Events: {0}", schedulerEventHistoryGrid.Rows.FilteredInRowCount));
            }
        }

        private void SchedulerEventHistoryForm_Activated(object sender, EventArgs e)
        {
            if (!Context.InitializingSiteForms)
            {
                // Reloaded on every activation, so the history is fresh after switching tabs.
                this.schedulerEventHistoryGrid.SetDataSource();
                this.MarkDataSourceInitialized();
                UpdateStatusBar();
            }

            // The tab colour is set on every activation, including while site forms initialize,
            // using the SchedulerToDoAndHistory setting.
            this.MdiParent.mdiManager.ActiveTab.Settings.TabAppearance.BackColor = Settings.Default.SchedulerToDoAndHistory;
        }

        private void RowStateChanged(object sender, EventArgs e)
        {
            UpdateStatusBar();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases designer components, if any were created, before the base class disposes
            // the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.schedulerEventHistoryGrid = new SchedulerEventHistoryGrid();
            ((System.ComponentModel.ISupportInitialize)(this.schedulerEventHistoryGrid)).BeginInit();
            this.SuspendLayout();

            // schedulerEventHistoryGrid
            this.schedulerEventHistoryGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.schedulerEventHistoryGrid.DisplayLayout.GroupByBox.Hidden = true;
            this.schedulerEventHistoryGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.schedulerEventHistoryGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.schedulerEventHistoryGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.schedulerEventHistoryGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.schedulerEventHistoryGrid.Location = new System.Drawing.Point(0, 0);
            this.schedulerEventHistoryGrid.Name = "schedulerEventHistoryGrid";
            this.schedulerEventHistoryGrid.Size = new System.Drawing.Size(558, 264);
            this.schedulerEventHistoryGrid.TabIndex = 0;

            // SchedulerEventHistoryForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(558, 264);
            this.Controls.Add(this.schedulerEventHistoryGrid);
            this.Name = "SchedulerEventHistoryForm";
            this.Text = "Event History";
            ((System.ComponentModel.ISupportInitialize)(this.schedulerEventHistoryGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
