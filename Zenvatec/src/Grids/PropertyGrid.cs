/*
 * Shows the properties from PropertyListDataSource in a read-only, filterable grid and keeps the
 * application's active property in step with the active row. Each row carries its property's ID as
 * its UltraDataRow tag. Activating or double-clicking a row reads that property from the cache
 * database and sets it as Context.ActiveProperty, and a double click then opens the detail view.
 * Reloading the data source activates the row of the property that was active before. Deleting
 * rows asks the user to confirm first.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Zenvatec.DataSources;
using Zenvatec.Properties;
using Zenvatec.Security;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Grids
{
    /// <summary>
    /// The property list: the properties that the user's keys reach. The activated row's property
    /// becomes Context.ActiveProperty; a double click opens its detail.
    /// </summary>
    class PropertyGrid : TapWatchGridBase
    {
        public PropertyGrid()
        {
            AfterRowActivate += PropertyGrid_AfterRowActivate;
            DoubleClickRow += PropertyGrid_DoubleClickRow;
        }

        public override void SetInitialSettings()
        {
            // Widths come from the shared settings sizes, so the grids use one
            // small-to-extra-large scale.
            DisplayLayout.Bands[0].Columns[Columns.PropertyListSiteName].Width = Settings.Default.ColumnWidthExtraLarge;
            DisplayLayout.Bands[0].Columns[Columns.PropertyListPropertyID].Width = Settings.Default.ColumnWidthMedium;
            DisplayLayout.Bands[0].Columns[Columns.PropertyListCity].Width = Settings.Default.ColumnWidthLarge;
            DisplayLayout.Bands[0].Columns[Columns.PropertyListState].Width = Settings.Default.ColumnWidthSmall;
            DisplayLayout.Bands[0].Columns[Columns.PropertyListNetwork].Width = Settings.Default.ColumnWidthLarge;
        }

        public override void SetDataSource()
        {
            base.SetDataSource();

            // Read before the new data source is set, since loading it may activate a row and so
            // replace the active property.
            Guid? active = Context.ActivePropertyID;
            DataSource = new PropertyListDataSource();

            PostSetDataSource();
            // The active property's row is active again when the property is listed.
            UltraGridRow row = Rows.FirstOrDefault(r => r.ListObject is UltraDataRow && Equals(((UltraDataRow)r.ListObject).Tag, active));
            // Activating the row raises AfterRowActivate, so the property is read anew from the
            // cache; when it is no longer listed, no row is activated here.
            if (row != null) row.Activate();
        }

        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            base.OnInitializeLayout(e);

            DisplayLayout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
            DisplayLayout.GroupByBox.Hidden = true;
            // The grid is read-only: rows cannot be added and cells cannot be edited, leaving
            // deletion as the only change it may allow.
            DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            // Properties are deleted through the Delete tool, which network administrators and
            // higher have.
            DisplayLayout.Override.AllowDelete = SecurityClient.IsGreaterThanOrEquals(Role.NetworkAdministrator) ? DefaultableBoolean.True : DefaultableBoolean.False;
            DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.True;
            DisplayLayout.Override.FilterUIType = FilterUIType.HeaderIcons;
            DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            // A click selects the whole row, and only one row at a time, so the selected row is
            // also the active one.
            DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            DisplayLayout.Override.SelectTypeRow = SelectType.Single;
            DisplayLayout.Override.RowSelectors = DefaultableBoolean.True;
            // Both date columns use the shared standard date and time format.
            DisplayLayout.Bands[0].Columns[Columns.PropertyListCheckinLatest].Format = Resources.StandardDateTimeFormat;
            DisplayLayout.Bands[0].Columns[Columns.PropertyListModified].Format = Resources.StandardDateTimeFormat;
        }

        protected override void OnBeforeRowsDeleted(BeforeRowsDeletedEventArgs e)
        {
            // The grid's own delete prompt is turned off in favour of the message box below, so
            // the user is asked only once.
            e.DisplayPromptMsg = false;

            // No is the default button, so Enter deletes nothing.
            if (TopMostMessageBox.Show(Resources.DeleteItemConfirmMessage, Resources.DeleteItemConfirmCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                base.OnBeforeRowsDeleted(e);
            else
                e.Cancel = true;
        }

        /// <summary>
        /// Makes the property of the row the active property, read anew from the cache database.
        /// </summary>
        private static void Activate(UltraGridRow row)
        {
            var dataRow = row == null ? null : row.ListObject as UltraDataRow;
            // A null row, or a row without an UltraDataRow or without a tag, leaves the active
            // property as it is.
            if (dataRow == null || dataRow.Tag == null) return;

            // The tag is unboxed as a Guid, so it must hold one.
            Guid id = (Guid)dataRow.Tag;
            // A fresh cache context for each activation, disposed straight away, so the property
            // is read anew instead of being taken from the row's data.
            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                Property property = context.Properties.FirstOrDefault(p => p.ID == id);
                // A property no longer in the cache leaves the previous active property in place.
                if (property != null)
                    Context.ActiveProperty = property;
            }
        }

        private void PropertyGrid_AfterRowActivate(object sender, EventArgs e)
        {
            Activate(ActiveRow);
        }

        private static void PropertyGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            Activate(e.Row);
            // Checked after Activate: this is the newly activated property, or the one active
            // before when the row's property could not be read.
            if (Context.ActiveProperty != null)
                Context.MainForm.GoToPropertyDetail();
        }
    }
}
