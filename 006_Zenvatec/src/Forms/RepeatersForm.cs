using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Zenvatec.Grids;
using Zenvatec.Security;
using Zenvatec.TapWatch.Connectivity;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Forms
{
    /// <summary>
    /// The repeaters of the active property: a tab of its detail. While the RF network runs, a
    /// repeater that is reset registers to the active row (the Main window's Enable RF tool starts
    /// the grid listening).
    /// </summary>
    public class RepeatersForm : TapWatchFormBase
    {
        internal RepeaterGrid repeaterGrid;

        public RepeatersForm()
        {
            repeaterGrid = new RepeaterGrid { Dock = DockStyle.Fill, Name = "repeaterGrid" };
            Controls.Add(repeaterGrid);
            Text = "Repeaters";

            Activated += Form_Activated;
            Deactivate += Form_Deactivate;
            Closing += Form_Closing;
            repeaterGrid.AfterRowFilterChanged += (sender, e) => UpdateStatusBar();
            repeaterGrid.AfterRowsDeleted += (sender, e) => UpdateStatusBar();
            repeaterGrid.AfterRowUpdate += (sender, e) => UpdateStatusBar();
            repeaterGrid.AllFiltersCleared += (sender, e) => UpdateStatusBar();
        }

        public override void SecureForm()
        {
            InitializeToolbar();
        }

        internal override string MdiFormTitle
        {
            get { return SiteSummaryForm.SiteTitle; }
        }

        internal override void InitializeToolbar()
        {
            // The tools belong to the MDI parent.
            if (MdiParent == null) return;

            bool canEdit = SecurityClient.IsGreaterThan(Role.ViewOnly, Context.ActiveProperty);
            Context.MainForm.ConfigureTool("ConnectTo", true, true);
            Context.MainForm.ConfigureTool("Disconnect", true, true);
            Context.MainForm.ConfigureTool("FileConnectSynchronize", true, true);
            Context.MainForm.ConfigureTool("New", true, true);
            Context.MainForm.ConfigureTool("NewItem", true, canEdit, "Repeater");
            Context.MainForm.ConfigureTool("Delete", true, canEdit, "Delete Repeaters");
            Context.MainForm.ConfigureTool("Export", true, true);
            Context.MainForm.ConfigureTool("ExportCurrentToExcel", true, true, "Export Repeater List");
            Context.MainForm.ConfigureTool("ClearGridFilters", true, true);
            Context.MainForm.ConfigureTool("FileConnectEnableRF", true, canEdit);
            ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();

            Context.MainForm.ToolbarsManager.SetContextMenuUltra(this, "Context");
        }

        internal override void UpdateStatusBar()
        {
            if (!Context.InitializingSiteForms)
                Context.SetStatisticsMessage(string.Format("# Entries: {0}", repeaterGrid.Rows.FilteredInRowCount));
        }

        /// <summary>After a sync: the active tab reads its repeaters again, the others when next activated.</summary>
        internal override void FetchData()
        {
            if (MdiParent != null && MdiParent.ActiveMdiChild == this)
                LoadRepeaters();
            else
                MarkDataSourceUninitialized();
        }

        private void LoadRepeaters()
        {
            using (new WaitCursor())
            {
                repeaterGrid.SetDataSource();
                MarkDataSourceInitialized();
                UpdateStatusBar();
            }
        }

        private void Form_Activated(object sender, EventArgs e)
        {
            Context.MainForm.ToolbarsManager.Tools["FileConnectEnableRF"].ToolClick += RepeatersForm_ToolClick;
            if (!Context.InitializingSiteForms)
                LoadRepeaters();
        }

        private void Form_Deactivate(object sender, EventArgs e)
        {
            MarkDataSourceUninitialized();
            Context.MainForm.ToolbarsManager.Tools["FileConnectEnableRF"].ToolClick -= RepeatersForm_ToolClick;
        }

        private void RepeatersForm_ToolClick(object sender, ToolClickEventArgs e)
        {
            repeaterGrid.RepeaterGrid_ToolClick(sender, e);
        }

        private void Form_Closing(object sender, CancelEventArgs e)
        {
            repeaterGrid.OnUnload();
        }
    }
}
