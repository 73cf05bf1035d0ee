/*
 * Lists properties in a read-only, filterable grid, and lets a double-click assign the selected
 * properties to groups. The double-click handler gathers property IDs from the rows and passes
 * them to AssignPropertiesToGroupsForm. If the dialog returns OK, it reads each group's IsSelected
 * choice back from the dialog's data source and adds or removes PropertyGroup records to match.
 * Afterwards SetDataSource rebuilds the grid's source so that the saved changes are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualBasic;
using Zenvatec.TapWatch.Databases.DataEntities;
using System.Data;
using Zenvatec.Forms;
using Zenvatec.DataSources;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDataSource;

namespace Zenvatec.Grids
{
    public class SchedulerGroupsPropertyViewGrid : TapWatchGridBase
    {
        public SchedulerGroupsPropertyViewGrid()
        {
            this.InitializeLayout += new InitializeLayoutEventHandler(SchedulerGroupsGrid_InitializeLayout);
            this.DoubleClickRow += new DoubleClickRowEventHandler(SchedulerGroupPropertyViewGrid_DoubleClickRow);
        }

        public override void SetInitialSettings()
        {
            this.DisplayLayout.Bands[0].Columns[Properties.Columns.SchedulerGroupsPropertyViewPropertyID].Width = Properties.Settings.Default.ColumnWidthMedium;
            this.DisplayLayout.Bands[0].Columns[Properties.Columns.SchedulerGroupsPropertyViewSiteName].Width = Properties.Settings.Default.ColumnWidthLarge;
            this.DisplayLayout.Bands[0].Columns[Properties.Columns.SchedulerGroupsPropertyViewCity].Width = Properties.Settings.Default.ColumnWidthMedium;
            this.DisplayLayout.Bands[0].Columns[Properties.Columns.SchedulerGroupsPropertyViewState].Width = Properties.Settings.Default.ColumnWidthExtraSmall;
            this.DisplayLayout.Bands[0].Columns[Properties.Columns.SchedulerGroupsPropertyViewModemNumber].Width = Properties.Settings.Default.ColumnWidthMedium;
            this.DisplayLayout.Bands[0].Columns[Properties.Columns.SchedulerGroupsPropertyViewIPAddress].Width = Properties.Settings.Default.ColumnWidthMedium;
        }

        /// <summary>
        /// The base class's pre-step runs before the new source is assigned and PostSetDataSource
        /// runs after it. Each call creates a new data source object in place of the previous one.
        /// </summary>
        public override void SetDataSource()
        {
            base.SetDataSource();

            this.DataSource = new SchedulerGroupsPropertyViewDataSource();
            base.PostSetDataSource();
        }

        /// <summary>
        /// The ID list holds every selected row plus the active row, and the active row is added
        /// only if it is not already selected. For example, three selected rows and one unselected
        /// active row give four IDs. An empty list returns before the dialog opens.
        /// </summary>
        void SchedulerGroupPropertyViewGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            SelectedRowsCollection selectedRows = this.Selected.Rows;
            UltraGridRow activeRow = this.ActiveRow;
            List<Guid> TappableSiteIDs = new List<Guid>();
            foreach (UltraGridRow row in selectedRows)
            {
                // Each selected row's ListObject must be an UltraDataRow whose Tag is a Guid,
                // otherwise these casts throw.
                TappableSiteIDs.Add((Guid)((UltraDataRow)row.ListObject).Tag);
            }
            if (activeRow != null && activeRow.ListObject != null)
            {
                Guid id = (Guid)((UltraDataRow)activeRow.ListObject).Tag;
                if (!TappableSiteIDs.Contains(id))
                {
                    TappableSiteIDs.Add((Guid)((UltraDataRow)activeRow.ListObject).Tag);
                }
            }
            if (TappableSiteIDs.Count == 0) return;
            Forms.AssignPropertiesToGroupsForm selectTapsForm = new Forms.AssignPropertiesToGroupsForm(TappableSiteIDs);
            // Only an OK result writes to the database, so cancelling the dialog leaves all
            // memberships unchanged.
            if (selectTapsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                using (new WaitCursor())
                {
                    // The dialog's grid source must be a GroupSelectionDataSource. Each of its
                    // rows is one group, with the group ID in Tag and the user's choice in
                    // IsSelected, and PropertyIDs holds the properties being edited.
                    GroupSelectionDataSource groupSelectionDataSource = (GroupSelectionDataSource)selectTapsForm.groupPropertyViewGrid.DataSource;

                    foreach (UltraDataRow row in groupSelectionDataSource.Rows)
                    {
                        foreach(Guid propertyID in groupSelectionDataSource.PropertyIDs)
                        {
                            Guid groupID = (Guid)row.Tag;
                            object value = row["IsSelected"];
                            // A DBNull IsSelected means no choice was made for that group, so none
                            // of its memberships are touched.
                            if (!DBNull.Value.Equals(value))
                            {
                                bool Selected = (bool)value;
                                // Each group/property pair gets its own data context and
                                // SubmitChanges call, so pairs already saved stay saved if a later
                                // pair throws.
                                using (TapWatchDataContext pdx = Context.GetCacheDataContext())
                                {
                                    PropertyGroup existing = pdx.PropertyGroups.Where(pg => pg.PropertyID.Equals(propertyID) && pg.GroupID.Equals(groupID)).FirstOrDefault();
                                    bool found = existing != null;
                                    // This brings the link into line with the checkbox: a missing
                                    // link is inserted with a new ID when checked, and an existing
                                    // link is deleted when unchecked. For example, a checked group
                                    // with two properties, one of them already linked, produces
                                    // exactly one insert.
                                    if (Selected && !found)
                                    {
                                        PropertyGroup pg = new PropertyGroup();
                                        pg.ID = Guid.NewGuid();
                                        pg.PropertyID = propertyID;
                                        pg.GroupID = groupID;
                                        pdx.PropertyGroups.InsertOnSubmit(pg);
                                    }
                                    else if (!Selected && found)
                                    {
                                        pdx.PropertyGroups.DeleteOnSubmit(existing);
                                    }
                                    pdx.SubmitChanges();
                                }
                            }
                        }
                    }
                    SetDataSource();
                }
            }
        }

        /// <summary>
        /// Rows cannot be added or deleted, a filter row is shown, and header clicks sort on
        /// several columns. Cell clicks select the whole row, which feeds the Selected.Rows
        /// collection that the double-click handler reads.
        /// </summary>
        void SchedulerGroupsGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            this.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            this.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFree;
        }
    }
}
