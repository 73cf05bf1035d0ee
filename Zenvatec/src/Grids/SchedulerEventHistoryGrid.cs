/*
 * Lists scheduler event history in a grid where rows can be selected and copied but not added. The
 * constructor stores this instance in the shared Context, so other code can reach it.
 * SetDataSource, also run by the scheduler-changed handler, clears the current binding and rebinds
 * a fresh SchedulerEventHistoryDataSource. OnInitializeLayout sets filtering, row selection and
 * date formatting, and gives delete and update rights only to roles above ViewOnly.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Zenvatec.Properties;
using Zenvatec.Security;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Grids
{
    public class SchedulerEventHistoryGrid : TapWatchGridBase
    {
        #region Instance Variables

        private Form parentForm;

        #endregion

        #region Constructors
        public SchedulerEventHistoryGrid()
        {
            // Each construction overwrites the Context entry, so it always points to the most
            // recently created grid.
            Context.SchedulerEventHistoryGrid = this;
        }
        #endregion

        #region Methods

        public override void SetInitialSettings()
        {
            DisplayLayout.Bands[0].Columns[Columns.SchedulerEventHistoryStatus].Width = Settings.Default.ColumnWidthMedium;
            DisplayLayout.Bands[0].Columns[Columns.SchedulerEventHistoryMessage].Width = Settings.Default.ColumnWidthMedium;
            DisplayLayout.Bands[0].Columns[Columns.SchedulerEventHistoryActualStart].Width = Settings.Default.ColumnWidthMedium;
            DisplayLayout.Bands[0].Columns[Columns.SchedulerEventHistoryEventType].Width = Settings.Default.ColumnWidthLarge;
            DisplayLayout.Bands[0].Columns[Columns.SchedulerEventHistoryGroup].Width = Settings.Default.ColumnWidthLarge;
            DisplayLayout.Bands[0].Columns[Columns.SchedulerEventHistoryPropertyName].Width = Settings.Default.ColumnWidthLarge;
            DisplayLayout.Bands[0].Columns[Columns.PropertyListTapWatchCom].Width = Settings.Default.ColumnWidthExtraSmall;
        }

        public override void SetDataSource()
        {
            base.SetDataSource();

            // The old source is dropped and any active cell deactivated before the new source is
            // bound, so nothing stays tied to the previous rows.
            DataSource = null;

            if (ActiveCell != null)
            {
                ActiveCell.Activated = false;
            }

            DataSource = new Zenvatec.DataSources.SchedulerEventHistoryDataSource();
            PostSetDataSource();
        }

        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            base.OnInitializeLayout(e);

            DisplayLayout.GroupByBox.Hidden = true;
            DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
            DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            DisplayLayout.Override.FilterUIType = FilterUIType.FilterRow;
            DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti; // Allows user to hold down shift to sort on multiple columns.
            // Clicking a cell selects its whole row instead of entering edit mode.
            DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            DisplayLayout.Override.SelectTypeRow =  SelectType.Extended; // Allows user to select multiple rows, and ctrl + c to copy data

            // Start times use the shared date-time format from resources and cannot be edited.
            DisplayLayout.Bands[0].Columns[Columns.SchedulerEventHistoryActualStart].Format = Resources.StandardDateTimeFormat;

            DisplayLayout.Bands[0].Columns[Columns.SchedulerEventHistoryActualStart].CellActivation = Activation.NoEdit;

            // This role check decides the final delete and update rights, replacing the values set
            // earlier in this method.
            if (SecurityClient.IsGreaterThan(Role.ViewOnly))
            {
                DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
                DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            }
            else
            {
                DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
                DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            }

            // Adding rows stays off for every role.
            DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Any scheduler change rebuilds the whole data source rather than updating single rows.
        /// </summary>
        public void ActivityGrid_SchedulerChanged(object sender, EventArgs e)
        {
            SetDataSource();
        }

        #endregion
    }
}
