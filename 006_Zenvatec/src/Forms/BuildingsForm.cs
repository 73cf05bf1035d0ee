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
    /// The buildings of the active property: a tab of its detail.
    /// </summary>
    public class BuildingsForm : TapWatchFormBase
    {
        internal BuildingGrid buildingGrid;

        public BuildingsForm()
        {
            buildingGrid = new BuildingGrid { Dock = DockStyle.Fill, Name = "buildingGrid" };
            Controls.Add(buildingGrid);
            Text = "Buildings";

            Activated += Form_Activated;
            Deactivate += Form_Deactivate;
            Closing += Form_Closing;
            buildingGrid.AfterRowFilterChanged += (sender, e) => UpdateStatusBar();
            buildingGrid.AfterRowsDeleted += (sender, e) => UpdateStatusBar();
            buildingGrid.AfterRowUpdate += (sender, e) => UpdateStatusBar();
            buildingGrid.AllFiltersCleared += (sender, e) => UpdateStatusBar();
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
            Context.MainForm.ConfigureTool("NewItem", true, canEdit, "Building");
            Context.MainForm.ConfigureTool("Delete", true, canEdit, "Delete Buildings");
            Context.MainForm.ConfigureTool("Export", true, true);
            Context.MainForm.ConfigureTool("ExportCurrentToExcel", true, true, "Export Building List");
            Context.MainForm.ConfigureTool("ClearGridFilters", true, true);
            ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();

            Context.MainForm.ToolbarsManager.SetContextMenuUltra(this, "Context");
        }

        internal override void UpdateStatusBar()
        {
            if (!Context.InitializingSiteForms)
                Context.SetStatisticsMessage(string.Format("# Entries: {0}", buildingGrid.Rows.FilteredInRowCount));
        }

        /// <summary>After a sync: the active tab reads its buildings again, the others when next activated.</summary>
        internal override void FetchData()
        {
            if (MdiParent != null && MdiParent.ActiveMdiChild == this)
                LoadBuildings();
            else
                MarkDataSourceUninitialized();
        }

        private void LoadBuildings()
        {
            using (new WaitCursor())
            {
                buildingGrid.SetDataSource();
                MarkDataSourceInitialized();
                UpdateStatusBar();
            }
        }

        private void Form_Activated(object sender, EventArgs e)
        {
            if (!Context.InitializingSiteForms)
                LoadBuildings();
        }

        private void Form_Deactivate(object sender, EventArgs e)
        {
            MarkDataSourceUninitialized();
        }

        private void Form_Closing(object sender, CancelEventArgs e)
        {
            buildingGrid.OnUnload();
        }
    }
}
