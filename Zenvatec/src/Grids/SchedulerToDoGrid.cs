/*
 * Lists scheduler to-do items in a grid that stores itself in Context.SchedulerToDoGrid when
 * constructed, so other code can reach it there. SetDataSource detaches the current source and
 * deactivates any active cell before binding a new SchedulerToDoDataSource.
 * SchedulerToDoGrid_SchedulerChanged reuses SetDataSource as an event handler to reload the grid.
 * A click selects whole rows, with extended multi-selection. Whether rows can be added, edited or
 * deleted depends on whether the user's role ranks above ViewOnly.
 */
using System;
using Infragistics.Win.UltraWinGrid;
using Zenvatec.DataSources;
using Zenvatec.Properties;
using Zenvatec.Security;
using System.Windows.Forms;
using Zenvatec.TapWatch.Shared.Security;
using Infragistics.Win;

namespace Zenvatec.Grids
{
    public class SchedulerToDoGrid : TapWatchGridBase
    {
        private Form parentForm;

        public SchedulerToDoGrid() : base()
        {
            // Registration happens at construction, so a grid constructed later replaces this one
            // in Context.
            Context.SchedulerToDoGrid = this;
        }
        
        /// <summary>
        /// Sizes the columns
        /// </summary>
        public override void SetInitialSettings()
        {
            DisplayLayout.Bands[0].Columns[
                Columns.SchedulerToDoStatus].Width =
                Settings.Default.ColumnWidthMedium;
            DisplayLayout.Bands[0].Columns[
                Columns.SchedulerToDoActualStart].Width =
                Settings.Default.ColumnWidthMedium;
            DisplayLayout.Bands[0].Columns[
                Columns.SchedulerToDoEventType].Width =
                Settings.Default.ColumnWidthLarge;
            DisplayLayout.Bands[0].Columns[
                Columns.SchedulerToDoGroup].Width =
                Settings.Default.ColumnWidthLarge;
            DisplayLayout.Bands[0].Columns[
                Columns.SchedulerToDoPropertyName].Width =
                Settings.Default.ColumnWidthLarge;
            DisplayLayout.Bands[0].Columns[
                Columns.PropertyListTapWatchCom].Width =
                Settings.Default.ColumnWidthExtraSmall;
        }
        
        /// <summary>
        /// Sets the data source
        /// </summary>
        public override void SetDataSource()
        {
            base.SetDataSource();

            // The source is cleared and the active cell deactivated first, so no cell stays active
            // on the discarded rows when the new source is bound.
            this.DataSource = null;
            if (this.ActiveCell != null)
                this.ActiveCell.Activated = false;
            DataSource = new SchedulerToDoDataSource();
            base.PostSetDataSource();
        }

        /// <summary>
        /// On initialize layout
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            base.OnInitializeLayout(e);

            DisplayLayout.GroupByBox.Hidden = true;
            DisplayLayout.Override.AllowAddNew = AllowAddNew.Yes;
            DisplayLayout.Override.AllowDelete = DefaultableBoolean.True;
            DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.True;
            DisplayLayout.Override.RowSelectors = DefaultableBoolean.True;
            DisplayLayout.Override.FilterUIType = FilterUIType.HeaderIcons;
            DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
            // A click selects the whole row rather than a single cell, and Extended allows several
            // rows to be selected at once with the usual Shift and Ctrl clicks.
            DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            DisplayLayout.Override.SelectTypeRow = SelectType.Extended;

            // Actual start shows in the standard date-time format and is disabled, so it cannot be
            // activated or edited, even for users who get update rights below.
            DisplayLayout.Bands[0].Columns[
                Columns.SchedulerToDoActualStart].Format = Resources.StandardDateTimeFormat;
            DisplayLayout.Bands[0].Columns[
                Columns.SchedulerToDoActualStart].CellActivation = Activation.Disabled;

            // The defaults set above are overridden by role. A role above ViewOnly gets delete and
            // update, while ViewOnly itself or lower gets neither, which replaces the AllowDelete
            // True set earlier.
            if (SecurityClient.IsGreaterThan(Role.ViewOnly))
            {
                DisplayLayout.Override.AllowDelete = DefaultableBoolean.True;
                DisplayLayout.Override.AllowUpdate = DefaultableBoolean.True;
            }
            else
            {
                DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
                DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            }
            // Adding follows the same rule: for example, a ViewOnly user gets AllowAddNew.No,
            // overriding the Yes set earlier.
            DisplayLayout.Override.AllowAddNew = SecurityClient.IsGreaterThan(Role.ViewOnly) ? AllowAddNew.Yes : AllowAddNew.No;
        }

        /// <summary>
        /// Matches the EventHandler signature, so it can be subscribed to a scheduler change event.
        /// Each call rebinds a fresh data source through SetDataSource.
        /// </summary>
        public void SchedulerToDoGrid_SchedulerChanged(object sender, EventArgs e)
        {
            this.SetDataSource();
        }
    }
}
