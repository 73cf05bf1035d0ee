/*
 * An MDI child form that hosts an AccessKeyGrid filling the whole form. The grid's data is loaded
 * each time the form is activated, not when it is built. A filter change, a cleared filter or a
 * deletion refreshes the status bar's count of the rows that are filtered in. When the form is in
 * the main window, the toolbar tools are set from the user's roles.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Zenvatec.Grids;
using Zenvatec.Security;

namespace Zenvatec.Forms
{
    /// <summary>
    /// The access keys of this system, on the Roles and Access page: the keys that are imported or
    /// made show here, and a key is deleted through the grid.
    /// </summary>
    public class AccessKeyForm : TapWatchFormBase
    {
        internal AccessKeyGrid accessKeyGrid;

        public AccessKeyForm()
        {
            accessKeyGrid = new AccessKeyGrid(this) { Dock = DockStyle.Fill, Name = "accessKeyGrid" };
            Controls.Add(accessKeyGrid);
            Text = "Access Keys";

            // No row is active when the form first shows.
            Load += (sender, e) => accessKeyGrid.ActiveRow = null;
            Activated += Form_Activated;
            Closing += Form_Closing;
            accessKeyGrid.AfterRowFilterChanged += (sender, e) => UpdateStatusBar();
            accessKeyGrid.AfterRowsDeleted += (sender, e) => UpdateStatusBar();
            accessKeyGrid.AllFiltersCleared += (sender, e) => UpdateStatusBar();
        }

        /// <summary>
        /// Securing the form only rebuilds the toolbar, so the tools follow the roles read at that
        /// moment.
        /// </summary>
        public override void SecureForm()
        {
            InitializeToolbar();
        }

        internal override string MdiFormTitle
        {
            get { return string.Format(Properties.Resources.ApplicationTitleRolesAndAccess, Properties.Resources.ApplicationTitleCaption); }
        }

        internal override void InitializeToolbar()
        {
            // Menu tools belong to the MDI main form.
            if (MdiParent == null) return;

            // The roles are read once, and every tool setting below uses these values.
            bool networkAdministrator = SecurityClient.IsRoleNetworkAdministrator;
            bool globalAdministratorRole = SecurityClient.IsRoleGlobalAdministrator;
            bool evvimexAdministratorRole = SecurityClient.IsRoleEvvimexAdministrator;
            bool globalOrEvvimexAdministratorRole = globalAdministratorRole || evvimexAdministratorRole;

            // These general tools are configured with true for both flags for every role.
            Context.MainForm.ConfigureTool("Delete", true, true, "Delete Access Key");
            Context.MainForm.ConfigureTool("Export", true, true);
            Context.MainForm.ConfigureTool("ExportCurrentToExcel", true, true, "Export Access Keys");
            Context.MainForm.ConfigureTool("Security", true, true);
            Context.MainForm.ConfigureTool("SecurityRequestKey", true, true);
            Context.MainForm.ConfigureTool("SecurityImportKey", true, true);
            Context.MainForm.ConfigureTool("ClearGridFilters", true, true);

            // As on the key history form: keys are made by network, global or EVVIMEX
            // administrators, the narrower kinds by global or EVVIMEX administrators.
            Context.MainForm.ConfigureTool("SecurityCreateKey", networkAdministrator || globalOrEvvimexAdministratorRole, networkAdministrator || globalOrEvvimexAdministratorRole);
            // The takeover key tool is switched off for every role on this form.
            Context.MainForm.ConfigureTool("SecurityCreateTakeoverKey", false, false);
            Context.MainForm.ConfigureTool("SecurityCreateZenvatecKeys", globalOrEvvimexAdministratorRole, globalOrEvvimexAdministratorRole);
            Context.MainForm.ConfigureTool("SecurityCreateNetworkAdminKey", globalOrEvvimexAdministratorRole, globalOrEvvimexAdministratorRole);
            // Only global administrators get the EVVIMEX and global administrator key tools.
            Context.MainForm.ConfigureTool("SecurityCreateEvvimexAdminKey", globalAdministratorRole, globalAdministratorRole);
            Context.MainForm.ConfigureTool("SecurityCreateGlobalAdminKey", globalAdministratorRole, globalAdministratorRole);
            Context.MainForm.ConfigureTool("SecurityImportNetworkKey", globalOrEvvimexAdministratorRole, globalOrEvvimexAdministratorRole);
            Context.MainForm.ConfigureTool("SecurityBlankDataLogger", globalOrEvvimexAdministratorRole, globalOrEvvimexAdministratorRole);

            // The grid form's context menu comes from the main form's toolbar tool named
            // "Context".
            Context.MainForm.ToolbarsManager.SetContextMenuUltra(this, "Context");
        }

        internal override void UpdateStatusBar()
        {
            // While the site forms are being opened the count is skipped. Form_Activated updates
            // it after it loads the data.
            if (!Context.InitializingSiteForms)
                Context.SetStatisticsMessage(string.Format("# Entries: {0}", accessKeyGrid.Rows.FilteredInRowCount));
        }

        private void Form_Activated(object sender, EventArgs e)
        {
            // The Main window selects this form while it still opens the page's forms; it reads
            // its keys then too (LoadingRolesAndAccessForms).
            if (!Context.InitializingSiteForms || Context.LoadingRolesAndAccessForms)
            {
                // The data is re-read on every activation, so keys imported or made elsewhere
                // appear when the form is selected again.
                using (new WaitCursor())
                {
                    accessKeyGrid.SetDataSource();
                    MarkDataSourceInitialized();
                    // The count is updated after the data source is set, so it reflects the
                    // freshly loaded rows.
                    UpdateStatusBar();
                }
            }
        }

        private void Form_Closing(object sender, CancelEventArgs e)
        {
            // The grid is unloaded when the form closes.
            accessKeyGrid.OnUnload();
        }
    }
}
