/*
 * Hosts two grids on tabs keyed "GroupView" and "PropertyView" and keeps the main form's toolbar
 * and the grids' data in step with whichever tab is active. Activating the form and switching tabs
 * both reload data through SetDataSource, which refills only the grid on the visible tab.
 * Switching tabs and activating a row in the group grid both rebuild the toolbar through
 * InitializeToolbar. The tab key strings set in the designer are the state every method here
 * branches on, so if a key changes there, each comparison below must change with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinGrid;
using Microsoft.VisualBasic;
using System.Data.OleDb;
using System.Linq.Expressions;
using System.Linq;
using Infragistics.Win;
using System.Windows.Forms;
using System.Data.Sql;
using Zenvatec.TapWatch.Databases.DataEntities;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Zenvatec.Grids;

namespace Zenvatec.Forms
{
    public partial class SchedulerGroupingForm : TapWatchFormBase // These forms host the grids and fill them with data from the database.  The create event also instantiates the grids.
    {
        public SchedulerGroupingForm()
        {
            InitializeComponent();
            // These handlers are attached only after InitializeComponent, because the grid field
            // is null until that method has created it.
            this.Activated += new System.EventHandler(this.SchedulerGroupsForm_Activated);
            this.schedulerGroupGroupViewGrid.AfterRowActivate += new EventHandler(schedulerGroupGroupViewGrid_AfterRowActivate);
        }

        public override void SecureForm()
        {
            InitializeToolbar();
        }

        internal override string MdiFormTitle
        {
            get
            {
                return string.Format(Properties.Resources.ApplicationTitleScheduler, Properties.Resources.ApplicationTitleCaption);
            }
        }

        /// <summary>
        /// Does nothing unless the form is an MDI child, because every tool it configures lives on
        /// the main form's toolbar.
        /// </summary>
        internal override void InitializeToolbar()
        {
            if (MdiParent != null)
            {
                ////////////
                //create & delete
                ///////////
                Context.MainForm.ConfigureTool("Disconnect", true, true);
                Context.MainForm.ConfigureTool("Export", true, true);
                Context.MainForm.ConfigureTool("ExportScheduleGroupList", true, true);
                // New, NewItem and Delete get true flags and group captions on GroupView, but
                // false flags and property captions on PropertyView.
                if (this.tabControl.ActiveTab.Key == "GroupView")
                {
                    Context.MainForm.ConfigureTool("New", true, true);
                    Context.MainForm.ConfigureTool("NewItem", true, true, "Group");
                    Context.MainForm.ConfigureTool("Delete", true, true, "Delete Group");
                    Context.MainForm.ConfigureTool("ExportCurrentToExcel", true, true, "Export Group List");
                    Context.SetStatisticsMessage("");
                }
                else if (this.tabControl.ActiveTab.Key == "PropertyView")
                {
                    Context.MainForm.ConfigureTool("New", false, false);
                    Context.MainForm.ConfigureTool("NewItem", false, false, "Property");
                    Context.MainForm.ConfigureTool("Delete", false, false, "Delete Property");
                    Context.MainForm.ConfigureTool("ExportCurrentToExcel", true, true, "Export Property View List");
                    Context.SetStatisticsMessage("");
                }
                // ManageGroups on GroupView with an active row gets false flags when that row is
                // the grid's add-new row and true flags otherwise. In every other case the flags
                // follow whether the group grid has an active row, even while the PropertyView tab
                // is the one showing.
                if ((this.tabControl.ActiveTab.Key == "GroupView") && (this.schedulerGroupGroupViewGrid.ActiveRow != null))
                {
                    Context.MainForm.ConfigureTool("ManageGroups", !this.schedulerGroupGroupViewGrid.ActiveRow.IsAddRow, !this.schedulerGroupGroupViewGrid.ActiveRow.IsAddRow);
                }
                else
                {
                    Context.MainForm.ConfigureTool("ManageGroups", this.schedulerGroupGroupViewGrid.ActiveRow != null, this.schedulerGroupGroupViewGrid.ActiveRow != null);
                }
                Context.MainForm.ConfigureTool("ClearGridFilters", true, true);
                Context.MainForm.ToolbarsManager.SetContextMenuUltra(this, "Context");
            }
        }

        /// <summary>
        /// Activating a different group row can change the ManageGroups flags set above, so the
        /// toolbar is rebuilt.
        /// </summary>
        void schedulerGroupGroupViewGrid_AfterRowActivate(object sender, EventArgs e)
        {
            InitializeToolbar();
        }

        /// <summary>
        /// The active grid is reloaded on every activation, so data changed in other windows shows
        /// up when the user returns to this form.
        /// </summary>
        private void SchedulerGroupsForm_Activated(object sender, System.EventArgs e)
        {
            SetDataSource();
            this.MdiParent.mdiManager.ActiveTab.Settings.TabAppearance.BackColor = Zenvatec.Properties.Settings.Default.SchedulerGroupsTabColor;
        }

        /// <summary>
        /// Nothing is loaded while Context.InitializingSiteForms is set or while no tab is active.
        /// The reload goes through BeginInvokeIfRequired, so it may run later on the UI thread, and
        /// MarkDataSourceInitialized is called without waiting for it.
        /// </summary>
        private void SetDataSource()
        {
            using (new WaitCursor())
            {
                if (!Context.InitializingSiteForms)
                {
                    if (this.tabControl.ActiveTab != null)
                    {
                        if (this.tabControl.ActiveTab.Key == "GroupView")
                        {
                            Context.MainForm.BeginInvokeIfRequired(
                                delegate
                                {
                                    this.schedulerGroupGroupViewGrid.SetDataSource();
                                    this.schedulerGroupGroupViewGrid.Refresh();
                                });
                        }
                        else if (this.tabControl.ActiveTab.Key == "PropertyView")
                        {
                            Context.MainForm.BeginInvokeIfRequired(
                                delegate
                                {
                                    this.schedulerGroupPropertyViewGrid.SetDataSource();
                                    this.schedulerGroupPropertyViewGrid.Refresh();
                                });
                        }
                        MarkDataSourceInitialized();
                    }
                }
            }
        }

        /// <summary>
        /// The grid on the new tab gets focus first, then the toolbar is rebuilt for that tab, then
        /// its data is loaded.
        /// </summary>
        private void tabControl_ActiveTabChanged(object sender, Infragistics.Win.UltraWinTabControl.ActiveTabChangedEventArgs e)
        {
            if (this.tabControl.ActiveTab.Key == "GroupView")
            {
                this.schedulerGroupGroupViewGrid.Select();
            }
            else if (this.tabControl.ActiveTab.Key == "PropertyView")
            {
                this.schedulerGroupPropertyViewGrid.Select();
            }
            InitializeToolbar();
            SetDataSource();
        }
    }
}
