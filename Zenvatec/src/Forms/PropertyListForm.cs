using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Zenvatec.DataSources;
using Zenvatec.Grids;
using PropertyGrid = Zenvatec.Grids.PropertyGrid;
using Zenvatec.Properties;
using Zenvatec.Security;
using Zenvatec.TapWatch.Connectivity;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Shared.Security;
using AccessKey = Zenvatec.TapWatch.Databases.DataEntities.AccessKey;

namespace Zenvatec.Forms
{
    /// <summary>
    /// The Properties page: the properties that the user may see. The chosen one is the active
    /// property, whose detail the Main window opens; network administrators and higher make new
    /// properties and delete them.
    /// </summary>
    public class PropertyListForm : TapWatchFormBase
    {
        internal PropertyGrid propertyGrid;

        public PropertyListForm(Main main)
        {
            propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, Name = "propertyGrid" };
            Controls.Add(propertyGrid);
            Text = "Properties";
            MdiParent = main;

            Load += Form_Load;
            Activated += Form_Activated;
            Deactivate += Form_Deactivate;
            Closing += Form_Closing;
            propertyGrid.AfterRowActivate += (sender, e) => { if (Context.ActiveForm == this) InitializeToolbar(); };
            propertyGrid.AfterRowFilterChanged += (sender, e) => UpdateStatusBar();
            propertyGrid.AfterRowsDeleted += PropertyGrid_AfterRowsDeleted;
            propertyGrid.AllFiltersCleared += (sender, e) => UpdateStatusBar();
        }

        public override void SecureForm()
        {
            InitializeToolbar();
        }

        internal override string MdiFormTitle
        {
            get { return string.Format(Resources.ApplicationTitlePropertyList, Resources.ApplicationTitleCaption); }
        }

        internal override void InitializeToolbar()
        {
            if (MdiParent == null) return;

            bool isAdministrator = SecurityClient.IsGreaterThanOrEquals(Role.NetworkAdministrator);
            Context.MainForm.ConfigureTool("GoToPropertyDetail", true, true);
            Context.MainForm.ConfigureTool("New", true, true);
            Context.MainForm.ConfigureTool("NewItem", true, isAdministrator, "Property");
            Context.MainForm.ConfigureTool("Delete", true, isAdministrator && Context.ActiveProperty != null, "Delete Property");
            Context.MainForm.ConfigureTool("Import", true, true);
            Context.MainForm.ConfigureTool("ConnectToPropertyNotInList", true, true);
            Context.MainForm.ConfigureTool("ImportBackupFile", true, isAdministrator);
            Context.MainForm.ConfigureTool("ImportTapWatch2BAKFile", true, isAdministrator);
            Context.MainForm.ConfigureTool("Export", true, true);
            Context.MainForm.ConfigureTool("ExportCurrentToExcel", true, true, "Export Property List");
            Context.MainForm.ConfigureTool("InstallationSummary", true, Context.ActiveProperty != null);
            Context.MainForm.ConfigureTool("FixTxIds", true, Context.ActiveProperty != null);
            Context.MainForm.ConfigureTool("Advanced", true, true);
            Context.MainForm.ConfigureTool("Database Maintenance", true, true);
            Context.MainForm.ConfigureTool("ViewMaintenanceLog", true, true);
            Context.MainForm.ConfigureTool("ClearGridFilters", true, true);
            ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();

            Context.MainForm.ToolbarsManager.SetContextMenuUltra(this, "Context");
        }

        internal override void UpdateStatusBar()
        {
            if (!Context.InitializingSiteForms)
                Context.SetStatisticsMessage(string.Format("# Entries: {0}", propertyGrid.Rows.FilteredInRowCount));
        }

        /// <summary>
        /// Reads the list of properties; the splash form closes once it has been read.
        /// </summary>
        internal override void FetchData()
        {
            using (new WaitCursor())
            {
                propertyGrid.SetDataSource();
                MarkDataSourceInitialized();
                UpdateStatusBar();
            }
            Context.PropertyListLoaded = true;
        }

        /// <summary>
        /// A new property on the first network that the user administers, saved to the cache
        /// database and made the active property; its detail opens for its fields.
        /// </summary>
        internal void CreateProperty()
        {
            AccessKey key = SecurityClient.AccessKeys
                .Where(k => Role.GetRole(k.Role) >= Role.NetworkAdministrator)
                .OrderBy(k => k.CompanyName)
                .FirstOrDefault();
            if (key == null) return;

            Property property = new Property { Name = "New Property", NetworkKey = key.NetworkKey, CreatedBy = key.FullName, ModifiedBy = key.FullName, LastModified = DateTime.UtcNow, LastModifier = key.FullName };
            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                context.Properties.InsertOnSubmit(property);
                context.SubmitChanges();
            }
            Context.ActiveProperty = property;
            FetchData();
            Context.MainForm.GoToPropertyDetail();
        }

        /// <summary>
        /// The list is read once the page has been built: the Main window opens its forms with the
        /// reading of data held back.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                if (!IsDataSourceInitialized) FetchData();
            }));
        }

        private void Form_Activated(object sender, EventArgs e)
        {
            if (!Context.InitializingSiteForms && !IsDataSourceInitialized)
                FetchData();
        }

        private void Form_Deactivate(object sender, EventArgs e)
        {
            // Read again when next activated: the detail may have changed a property.
            MarkDataSourceUninitialized();
        }

        /// <summary>
        /// With the active property deleted, the tabs of its detail are closed.
        /// </summary>
        private void PropertyGrid_AfterRowsDeleted(object sender, EventArgs e)
        {
            if (Context.ActiveProperty == null && MdiParent != null)
            {
                foreach (Form child in MdiParent.MdiChildren)
                {
                    if (child != this) child.Close();
                }
            }
            UpdateStatusBar();
        }

        private void Form_Closing(object sender, CancelEventArgs e)
        {
            propertyGrid.OnUnload();
        }
    }
}
