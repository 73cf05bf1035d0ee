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
    /// The service notes of the active property: a tab of its detail.
    /// </summary>
    public class ServiceNotesForm : TapWatchFormBase
    {
        internal ServiceNoteGrid serviceNoteGrid;

        public ServiceNotesForm()
        {
            serviceNoteGrid = new ServiceNoteGrid { Dock = DockStyle.Fill, Name = "serviceNoteGrid" };
            Controls.Add(serviceNoteGrid);
            Text = "Service Notes";

            Activated += Form_Activated;
            Deactivate += Form_Deactivate;
            Closing += Form_Closing;
            serviceNoteGrid.AfterRowFilterChanged += (sender, e) => UpdateStatusBar();
            serviceNoteGrid.AfterRowsDeleted += (sender, e) => UpdateStatusBar();
            serviceNoteGrid.AfterRowUpdate += (sender, e) => UpdateStatusBar();
            serviceNoteGrid.AllFiltersCleared += (sender, e) => UpdateStatusBar();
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
            Context.MainForm.ConfigureTool("NewItem", true, canEdit, "Service Note");
            // Notes are changed or deleted by network administrators and higher only.
            Context.MainForm.ConfigureTool("Delete", true, SecurityClient.IsGreaterThanOrEquals(Role.NetworkAdministrator), "Delete Service Notes");
            Context.MainForm.ConfigureTool("Export", true, true);
            Context.MainForm.ConfigureTool("ExportCurrentToExcel", true, true, "Export Service Notes");
            Context.MainForm.ConfigureTool("ClearGridFilters", true, true);
            ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();

            Context.MainForm.ToolbarsManager.SetContextMenuUltra(this, "Context");
        }

        internal override void UpdateStatusBar()
        {
            if (!Context.InitializingSiteForms)
                Context.SetStatisticsMessage(string.Format("# Entries: {0}", serviceNoteGrid.Rows.FilteredInRowCount));
        }

        /// <summary>After a sync: the active tab reads its notes again, the others when next activated.</summary>
        internal override void FetchData()
        {
            if (MdiParent != null && MdiParent.ActiveMdiChild == this)
                LoadServiceNotes();
            else
                MarkDataSourceUninitialized();
        }

        private void LoadServiceNotes()
        {
            using (new WaitCursor())
            {
                serviceNoteGrid.SetDataSource();
                MarkDataSourceInitialized();
                UpdateStatusBar();
            }
        }

        private void Form_Activated(object sender, EventArgs e)
        {
            if (!Context.InitializingSiteForms)
                LoadServiceNotes();
        }

        private void Form_Deactivate(object sender, EventArgs e)
        {
            MarkDataSourceUninitialized();
        }

        private void Form_Closing(object sender, CancelEventArgs e)
        {
            serviceNoteGrid.OnUnload();
        }
    }
}
