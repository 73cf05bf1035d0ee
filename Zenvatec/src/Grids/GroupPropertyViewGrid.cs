/*
 * Configures a grid bound to a groups-property data source as a compact editing list. It has no
 * group-by box, filtering, row selectors or cell borders. New rows can be added and existing rows
 * edited but not deleted, and the last column stretches to fill the width.
 */
namespace Zenvatec.Grids
{
    using Infragistics.Win.UltraWinGrid;
    using Zenvatec.DataSources;
    class GroupPropertyViewGrid : TapWatchGridBase
    {
        public override void SetDataSource()
        {
            base.SetDataSource();
            // The base call runs first and PostSetDataSource last, so the new source is assigned
            // between them; each call replaces any earlier source with a fresh instance.
            this.DataSource = new GroupsPropertyViewDataSource();
            this.PostSetDataSource();
        }
        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            base.OnInitializeLayout(e);
            this.DisplayLayout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
            this.DisplayLayout.GroupByBox.Hidden = true;
            this.DisplayLayout.Override.AllowAddNew = AllowAddNew.Yes;
            this.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            this.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
            this.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.None;
            this.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.Default;
            this.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.DisplayLayout.Bands[0].ColHeadersVisible = true;
        }
    }
}
