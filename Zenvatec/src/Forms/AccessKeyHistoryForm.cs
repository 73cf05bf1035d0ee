/*
 * Shows the key assignment history grid as a form hosted in the main window, tying the grid to the
 * toolbar, the status bar and security events. Activation attaches a security-context handler and
 * reloads the grid, and deactivation detaches it, so the handler is attached only while the form
 * is active. Grid row, filter and layout events all lead to UpdateStatusBar, which reports how
 * many rows pass the filters. If a security change leaves the user below network administrator,
 * the form closes itself.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Forms
{
    public partial class AccessKeyHistoryForm : TapWatchFormBase
    {
        public AccessKeyHistoryForm()
        {
            InitializeComponent();

            Activated += Form_Activated;
            Deactivate += AccessKeyHistoryForm_Deactivate;
            Closing += Form_Closing;

            // Each of these events can change which rows exist or pass the filters, so each one
            // refreshes the entry count.
            accessKeyHistoryGrid.AfterRowFilterChanged += RowStateChanged;
            accessKeyHistoryGrid.AfterRowInsert += RowStateChanged;
            accessKeyHistoryGrid.AllFiltersCleared += RowStateChanged;
            accessKeyHistoryGrid.InitializeRow += RowStateChanged;
            accessKeyHistoryGrid.InitializeLayout += RowStateChanged;
        }

        /// <summary>
        /// Securing the form just re-runs the toolbar setup, because the tool states there come
        /// from the current role flags.
        /// </summary>
        public override void SecureForm()
        {
            InitializeToolbar();
        }

        internal override string MdiFormTitle { get { return string.Format(Properties.Resources.ApplicationTitleRolesAndAccess, Properties.Resources.ApplicationTitleCaption); } }

        internal override void InitializeToolbar()
        {
            // The toolbar is configured only when the form has an MDI parent; a form without one
            // leaves every tool as it was.
            if (MdiParent != null)
            {
                bool networkAdministrator = Security.SecurityClient.IsRoleNetworkAdministrator;
                bool globalAdministratorRole = Security.SecurityClient.IsRoleGlobalAdministrator;
                bool EvvimexAdministratorRole = Security.SecurityClient.IsRoleEvvimexAdministrator;
                bool globalOrEvvimexAdministratorRole = globalAdministratorRole || EvvimexAdministratorRole;

                Context.MainForm.ConfigureTool("Export", true, true);
                Context.MainForm.ConfigureTool("ExportCurrentToExcel", true, true, "Export Key History");
                Context.MainForm.ConfigureTool("Security", true, true);
                Context.MainForm.ConfigureTool("SecurityRequestKey", true, true);
                Context.MainForm.ConfigureTool("SecurityImportKey", true, true);
                Context.MainForm.ConfigureTool("ClearGridFilters", true, true);

                // Key creation is open to network, global or EVVIMEX administrators; the narrower key
                // types below need global or EVVIMEX rights.
                Context.MainForm.ConfigureTool("SecurityCreateKey", networkAdministrator || globalOrEvvimexAdministratorRole, networkAdministrator || globalOrEvvimexAdministratorRole);
                // Takeover key creation gets false for both flags whatever the role.
                Context.MainForm.ConfigureTool("SecurityCreateTakeoverKey", false, false);
                Context.MainForm.ConfigureTool("SecurityCreateZenvatecKeys", globalOrEvvimexAdministratorRole, globalOrEvvimexAdministratorRole);
                Context.MainForm.ConfigureTool("SecurityCreateNetworkAdminKey", globalOrEvvimexAdministratorRole, globalOrEvvimexAdministratorRole);
                // EVVIMEX and global admin keys require the global administrator role alone, so an
                // EVVIMEX administrator does not get these two tools.
                Context.MainForm.ConfigureTool("SecurityCreateEvvimexAdminKey", globalAdministratorRole, globalAdministratorRole);
                Context.MainForm.ConfigureTool("SecurityCreateGlobalAdminKey", globalAdministratorRole, globalAdministratorRole);
                Context.MainForm.ConfigureTool("SecurityImportNetworkKey", globalOrEvvimexAdministratorRole, globalOrEvvimexAdministratorRole);
                Context.MainForm.ConfigureTool("SecurityBlankDataLogger", globalOrEvvimexAdministratorRole, globalOrEvvimexAdministratorRole);
                
                Context.MainForm.ToolbarsManager.SetContextMenuUltra(this, "Context");
            }
        }

        internal override void UpdateStatusBar()
        {
            // While site forms are being initialised, the status message is left unchanged.
            if (!Context.InitializingSiteForms)
            {
                // The count covers only rows that pass the current filters; for example, 40 rows
                // with a filter hiding 15 shows "# Entries: 25".
                Context.SetStatisticsMessage(string.Format("# Entries: {0}", accessKeyHistoryGrid.Rows.FilteredInRowCount));
            }
        }

        private void AccessKeyHistoryForm_Deactivate(object sender, EventArgs e)
        {
            // Removes the handler added in Form_Activated. Without this, an inactive form would
            // still react to security changes, and each activation would add another subscription.
            Security.SecurityClient.SecurityContextChanged -= SecurityClient_SecurityContextChanged;
        }

        private void Form_Activated(object sender, EventArgs e)
        {
            if (!Context.InitializingSiteForms)
            {
                using (new WaitCursor())
                {
                    // Each activation outside site initialisation reloads the grid data, refreshes
                    // the count and then marks the data source as initialised, in that order.
                    Security.SecurityClient.SecurityContextChanged += SecurityClient_SecurityContextChanged;

                    accessKeyHistoryGrid.SetDataSource();
                    UpdateStatusBar();
                    MarkDataSourceInitialized();
                }
            }
        }

        private void Form_Closing(object sender, CancelEventArgs e)
        {
            accessKeyHistoryGrid.OnUnload();
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Clears the active row so no row is highlighted when the form first loads.
            accessKeyHistoryGrid.ActiveRow = null;
        }

        private void RowStateChanged(object sender, EventArgs e)
        {
            UpdateStatusBar();
        }

        private void SecurityClient_SecurityContextChanged(object sender, EventArgs e)
        {
            // A security change that leaves the user's role below NetworkAdministrator closes the
            // form; an equal or higher role keeps it open.
            if (!Security.SecurityClient.IsGreaterThanOrEquals(Role.NetworkAdministrator))
            {
                Close();
            }
        }
    }
}
