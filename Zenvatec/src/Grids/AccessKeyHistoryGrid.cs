/*
 * Displays access key history records in a grid that binds a new AccessKeyHistoryDataSource on
 * each SetDataSource call, between the base class's pre- and post-binding hooks. Existing rows can
 * be filtered and sorted by one column at a time, but they can be neither edited nor deleted.
 * Created and expiry times share the standard date-time format. Column widths come from
 * application settings, and each row is auto-sized as it is initialized.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Zenvatec.DataSources;
using Zenvatec.Properties;

namespace Zenvatec.Grids
{
    class AccessKeyHistoryGrid : TapWatchGridBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AccessKeyHistoryGrid()
        {
            // Hooks row initialization so each row gets its height fitted to its content.
            this.InitializeRow += 
                new InitializeRowEventHandler(Grid_InitializeRow);
        }


        /// <summary>
        /// Sizes the columns
        /// </summary>
        public override void SetInitialSettings()
        {
            // Widths come from shared settings, so changing a setting also affects the other grids
            // shown here that use the same size.
            DisplayLayout.Bands[0].Columns[
                Columns.AccessKeyHistoryName].Width =
                Settings.Default.ColumnWidthLarge;

            DisplayLayout.Bands[0].Columns[
                Columns.AccessKeyHistoryRole].Width =
                Settings.Default.ColumnWidthLarge;

            DisplayLayout.Bands[0].Columns[
                Columns.AccessKeyHistoryNetwork].Width =
                Settings.Default.ColumnWidthExtraLarge;

            DisplayLayout.Bands[0].Columns[
                Columns.AccessKeyHistoryNotes].Width =
                Settings.Default.ColumnWidthExtraLarge;

            DisplayLayout.Bands[0].Columns[
                Columns.AccessKeyHistoryCreated].Width =
                Settings.Default.ColumnWidthMedium;

            DisplayLayout.Bands[0].Columns[
                Columns.AccessKeyHistoryExpires].Width =
                Settings.Default.ColumnWidthMedium;

            DisplayLayout.Bands[0].Columns[
                Columns.AccessKeyHistoryCreated].Width =
                Settings.Default.ColumnWidthMedium;

        }


        /// <summary>
        /// Sets the data source
        /// </summary>
        public override void SetDataSource()
        {
            // The base hook runs before the new source is assigned and PostSetDataSource runs
            // after it, in the same order the other grids use.
            base.SetDataSource();

            DataSource = new AccessKeyHistoryDataSource();

            base.PostSetDataSource();

        }




        /// <summary>
        /// On initialize layout
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            base.OnInitializeLayout(e);

            // Deletion is off here, while filtering and single-column header sorting stay on.
            // AllowUpdate False keeps existing cells from being edited.
            DisplayLayout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
            DisplayLayout.GroupByBox.Hidden = true;
            DisplayLayout.Override.AllowAddNew = AllowAddNew.Yes;
            DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.True;
            DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            DisplayLayout.Override.FilterUIType = FilterUIType.HeaderIcons;
            DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
            DisplayLayout.Override.RowSelectors = DefaultableBoolean.True;

            // Both timestamp columns use the shared date-time format resource, so they display the
            // same way as the expiry column in the access key grid.
            DisplayLayout.Bands[0].Columns[Zenvatec.Properties.Columns.AccessKeyHistoryCreated].
                Format = Resources.StandardDateTimeFormat;
            DisplayLayout.Bands[0].Columns[Zenvatec.Properties.Columns.AccessKeyHistoryExpires].
                Format = Resources.StandardDateTimeFormat;

        }



        #region Grid manipulation events

        /// <summary>
		/// Initialize row
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void Grid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			// Sizes the row height to fit its content.
			e.Row.PerformAutoSize();
		}

		#endregion

	}
}
