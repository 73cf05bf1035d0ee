/*
 * Shows scheduler groups in a grid that allows adding, deleting, filtering and sorting, and turns
 * a double click into bulk assignment of properties to groups. The handler gathers the chosen
 * group IDs, opens an assignment dialog, and on OK writes each property's selected state to the
 * database as property-group links. It then rebuilds the data source so the grid shows the result.
 * Row deletes pass through a custom confirmation first.
 */
namespace Zenvatec.Grids
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Infragistics.Win.UltraWinGrid;
    using Zenvatec.DataSources;
    using Zenvatec.Forms;
    using Zenvatec.TapWatch.Databases.DataEntities;
    using Properties;
    public class SchedulerGroupsGroupViewGrid : TapWatchGridBase
    {
        /// <summary>
        /// Set only by SetDataSource; the double-click handler dereferences it, so that method must
        /// run before any double click.
        /// </summary>
        private SchedulerGroupsGroupViewDataSource schedulerGroupsGroupViewDataSource;
        public SchedulerGroupsGroupViewGrid()
        {
            this.DoubleClickRow += this.SchedulerGroupGroupViewGrid_DoubleClickRow;
        }
        public override void SetInitialSettings()
        {
            this.DisplayLayout.Bands[0].Columns[Zenvatec.Properties.Columns.SchedulerGroupsGroupViewGroupName].Width = Settings.Default.ColumnWidthLarge;
        }
        public override void SetDataSource()
        {
            base.SetDataSource();
            this.schedulerGroupsGroupViewDataSource = new SchedulerGroupsGroupViewDataSource();
            this.DataSource = this.schedulerGroupsGroupViewDataSource;
            this.PostSetDataSource();
        }
        protected override void OnBeforeRowsDeleted(BeforeRowsDeletedEventArgs e)
        {
            // The grid's built-in prompt is turned off so only this dialog asks, and No is the
            // default button, so pressing Enter keeps the rows; declining sets Cancel and skips
            // the base handler.
            e.DisplayPromptMsg = false;
            DialogResult dialogResult = MessageBox.Show("Are you sure you want to delete this group and all its associated data?", "Confirm Action", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (dialogResult == DialogResult.Yes)
            {
                base.OnBeforeRowsDeleted(e);
            }
            else
            {
                e.Cancel = true;
            }
        }
        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            base.OnInitializeLayout(e);
            // The add row stays pinned at the top, and only whole rows can be selected, never
            // cells or columns.
            this.DisplayLayout.Override.AllowAddNew = AllowAddNew.FixedAddRowOnTop;
            this.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
            this.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            this.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.DisplayLayout.Override.FilterUIType = FilterUIType.HeaderIcons;
            this.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
            this.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.DisplayLayout.Override.RowSizing = RowSizing.AutoFree;
            this.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            this.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            this.DisplayLayout.Override.SelectTypeRow = SelectType.SingleAutoDrag;
            // Cells of the properties column cannot be activated, so that column is read-only in
            // place.
            this.DisplayLayout.Bands[0].Columns[Zenvatec.Properties.Columns.SchedulerGroupsGroupViewProperties].CellActivation = Activation.Disabled;
        }
        private void SchedulerGroupGroupViewGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            // Asks the data source to end edits on its rows before group IDs are read from their
            // tags.
            this.schedulerGroupsGroupViewDataSource.RaiseRowEndEdit(this.schedulerGroupsGroupViewDataSource.Rows);
            SelectedRowsCollection selectedRows = this.Selected.Rows;
            UltraGridRow activeRow = this.ActiveRow;
            List<Guid> groupIDs = new List<Guid>();
            foreach (UltraGridRow selectedRow in selectedRows)
            {
                groupIDs.Add((Guid)((Infragistics.Win.UltraWinDataSource.UltraDataRow)selectedRow.ListObject).Tag);
            }
            // The active row is added only when it is a real data row that is not already
            // selected: the add row and template add rows are skipped. For example, one selected
            // row plus a different active row gives two IDs, while the same row both selected and
            // active gives one.
            if (activeRow != null && !activeRow.IsAddRow)
            {
                Guid groupID = (Guid)((Infragistics.Win.UltraWinDataSource.UltraDataRow)activeRow.ListObject).Tag;
                if (!groupIDs.Contains(groupID))
                {
                    if (!activeRow.IsTemplateAddRow && !activeRow.IsUnmodifiedTemplateAddRow)
                    {
                        groupIDs.Add((Guid)((Infragistics.Win.UltraWinDataSource.UltraDataRow)activeRow.ListObject).Tag);
                    }
                }
            }
            // With no IDs collected, no dialog opens and nothing is written.
            if (groupIDs.Count > 0)
            {
                AssignGroupsToPropertiesForm assignGroupsToPropertiesForm = new AssignGroupsToPropertiesForm(groupIDs);
                var dialogResult = assignGroupsToPropertiesForm.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    using (var waitCursor = new WaitCursor())
                    {
                        // Property rows come from the dialog's grid, and group IDs come from that
                        // data source rather than the local list.
                        PropertySelectionDataSource propertySelectionDataSource = (PropertySelectionDataSource)assignGroupsToPropertiesForm.groupPropertyViewGrid.DataSource;
                        foreach (Infragistics.Win.UltraWinDataSource.UltraDataRow propertyRow in propertySelectionDataSource.Rows)
                        {
                            foreach (var groupID in propertySelectionDataSource.GroupIDs)
                            {
                                Guid propertyID = (Guid)propertyRow.Tag;
                                var isSelected = propertyRow["IsSelected"];
                                // A property whose IsSelected is DBNull is left untouched for
                                // every group.
                                if (isSelected != DBNull.Value)
                                {
                                    bool selected = (bool)isSelected;
                                    using (var tapWatchContext = Context.GetCacheDataContext())
                                    {
                                        PropertyGroup propertyGroup = tapWatchContext.PropertyGroups.Where(pg => pg.PropertyID.Equals(propertyID) && pg.GroupID.Equals(groupID)).FirstOrDefault();
                                        bool isPropertyGroupInDataBase = propertyGroup != null;
                                        // A selected property with no existing link gets a new
                                        // link with a fresh ID, and a cleared property with a link
                                        // has it deleted. The other two cases change nothing,
                                        // though SubmitChanges still runs. Each property and group
                                        // pair uses its own context and its own submit.
                                        if (selected && !isPropertyGroupInDataBase)
                                        {
                                            PropertyGroup newPropertyGroup = new PropertyGroup();
                                            newPropertyGroup.ID = Guid.NewGuid();
                                            newPropertyGroup.PropertyID = propertyID;
                                            newPropertyGroup.GroupID = groupID;
                                            tapWatchContext.PropertyGroups.InsertOnSubmit(newPropertyGroup);
                                        }
                                        else if (!selected && isPropertyGroupInDataBase)
                                        {
                                            tapWatchContext.PropertyGroups.DeleteOnSubmit(propertyGroup);
                                        }
                                        tapWatchContext.SubmitChanges();
                                    }
                                }
                            }
                        }
                        // Rebuilding the data source reloads the grid with the updated links
                        // before the wait cursor is disposed.
                        this.SetDataSource();
                    }
                }
            }
        }
    }
}
