/*
 * Lists each group with a comma-joined string of its properties' codes, or names where a property
 * has no code, and writes grid edits back to the database. Each row's Tag holds the group's ID.
 * Adding a row creates a pending Group with a fresh ID in newGroup. Ending an edit on that row
 * inserts the pending group, while ending an edit on any other row renames the stored group with
 * that ID. Cancelling an edit drops the pending group. Deleting a row deletes its group and
 * removes calendar appointments tied to that group. Each handler opens its own cache data context.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Zenvatec.TapWatch.Databases.DataEntities;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinSchedule;
using Zenvatec.Scheduling;

namespace Zenvatec.DataSources
{
    using Group = Zenvatec.TapWatch.Databases.DataEntities.Group;
	class SchedulerGroupsGroupViewDataSource : UltraDataSource
	{
        /// <summary>
        /// Group created by the last row add and not yet saved. Only the row whose Tag equals its
        /// ID inserts it, and it is cleared by a successful submit or a cancelled edit.
        /// </summary>
        private Group newGroup;

        #region Construtors
		public SchedulerGroupsGroupViewDataSource()
		{
            this.RowAdded += new RowAddedEventHandler(SchedulerGroupsGroupViewDataSource_RowAdded);
            this.RowDeleted += new RowDeletedEventHandler(SchedulerGroupsGroupViewDataSource_RowDeleted);
            this.RowEndEdit += new RowEndEditEventHandler(SchedulerGroupsGroupViewDataSource_RowEndEdit);
            this.RowCancelEdit += new RowCancelEditEventHandler(SchedulerGroupsGroupViewDataSource_RowCancelEdit);

            this.Band.Columns.Add(Properties.Columns.SchedulerGroupsGroupViewGroupName, typeof(string));
            this.Band.Columns.Add(Properties.Columns.SchedulerGroupsGroupViewProperties, typeof(string));

            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                var query = from g in context.Groups orderby g.Name select g;
                foreach (var propertyGroup in query)
                {
                    var propertyGroupNameList = new StringCollection();
                    // Properties sort and display by Code, falling back to Name when Code is null.
                    // For example, Code "B2" and a code-less property named "Alpha" give the order
                    // Alpha, B2.
                    var query2 = from pg in context.PropertyGroups orderby pg.Property.Code ?? pg.Property.Name where pg.GroupID.Equals(propertyGroup.ID) select new { PropertyName = pg.Property.Code ?? pg.Property.Name };
                    foreach (var item in query2)
                    {
                        propertyGroupNameList.Add(item.PropertyName);
                    }

                    // This string is for display only; FillGroup reads just the name cell, so
                    // edits to this column are never saved.
                    string propertyGroupString = Utility.GetCommaSeparatedList(propertyGroupNameList);

                    // The Tag is later cast back to Guid by the delete and end-edit handlers to
                    // find the database record.
                    this.Rows.Add(new object[] {
                        propertyGroup.Name,
                        propertyGroupString
                        }).Tag = propertyGroup.ID;
                }
            }
		}
		#endregion

        #region Methods
        /// <summary>
        /// Copies only the name cell into the group. An empty cell (DBNull) becomes string.Empty,
        /// so Name is never set to null here.
        /// </summary>
        private static void FillGroup(Group group, UltraDataRow row)
        {
            object groupName = row.GetCellValue(Properties.Columns.SchedulerGroupsGroupViewGroupName);
            if (groupName != DBNull.Value)
            {
                group.Name = (string)groupName;
            }
            else
            {
                group.Name = string.Empty;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Rows without a Tag are ignored. Appointments are removed only after the submit succeeds.
        /// A SystemException is swallowed, leaving the group and its appointments in place.
        /// </summary>
        static void SchedulerGroupsGroupViewDataSource_RowDeleted(object sender, RowDeletedEventArgs e)
        {
            if (e.Row.Tag != null)
            {
                Guid currentID = (Guid)e.Row.Tag;
                using (TapWatchDataContext context = Context.GetCacheDataContext())
                {
                    Group group = (from g in context.Groups where g.ID.Equals(currentID) select g).FirstOrDefault();
                    // FirstOrDefault yields null when no group has this ID, and this check stands
                    // between that result and DeleteOnSubmit.
                    if (context.Groups.Contains(group))
                    {
                        context.Groups.DeleteOnSubmit(group);
                    }
                    try
                    {
                        context.SubmitChanges();
                        // Appointments are matched through the TapWatchAppointment in their Tag,
                        // and any other Tag is skipped.
                        foreach (Infragistics.Win.UltraWinSchedule.Appointment appointment in Context.SchedulerCalendarInfo.Appointments)
                        {
                            TapWatchAppointment tapWatchAppointment = appointment.Tag as TapWatchAppointment;
                            if (tapWatchAppointment != null)
                            {
                                if (tapWatchAppointment.GroupID == currentID)
                                {
                                    Context.SchedulerCalendarInfo.Appointments.Remove(appointment);
                                }
                            }
                        }
                    }
                    catch (SystemException)
                    {
                    }
                }
            }
        }
        #endregion

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // SchedulerGroupsGroupViewDataSource
            // 
            this.Band.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
            this.Band.ReadOnly = Infragistics.Win.DefaultableBoolean.False;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        /// <summary>
        /// The Tag links the row to the pending group, which is how RowEndEdit tells a new row from
        /// an existing one.
        /// </summary>
        void SchedulerGroupsGroupViewDataSource_RowAdded(object sender, RowAddedEventArgs e)
        {
            this.newGroup = new Group();
            newGroup.ID = Guid.NewGuid();
            e.Row.Tag = newGroup.ID;
       }

        /// <summary>
        /// Clearing the pending group keeps it from being inserted by a later end-edit.
        /// </summary>
        void SchedulerGroupsGroupViewDataSource_RowCancelEdit(object sender, RowCancelEditEventArgs e)
        {
            this.newGroup = null;
        }

        /// <summary>
        /// Saves each given row through the same path as a finished edit, with one context and one
        /// submit per row. A swallowed failure on one row does not stop the rest.
        /// </summary>
        public void RaiseRowEndEdit(UltraDataRowsCollection rows)
        {
            foreach (UltraDataRow row in rows)
                SchedulerGroupsGroupViewDataSource_RowEndEdit(this, new RowEndEditEventArgs(row));
        }

        void SchedulerGroupsGroupViewDataSource_RowEndEdit(object sender, RowEndEditEventArgs e)
        {
            Guid currentID = (Guid)e.Row.Tag;
            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                // The pending new group of this row is inserted; otherwise the row's group is
                // looked up by ID and renamed.
                if (this.newGroup != null && this.newGroup.ID == currentID)
                {
                    // Nothing reaches the database until SubmitChanges, so setting the name after
                    // queuing the insert still saves it.
                    context.Groups.InsertOnSubmit(newGroup);
                    FillGroup(newGroup, e.Row);
                }
                else
                {
                    Group group = (from g in context.Groups where g.ID.Equals(currentID) select g).FirstOrDefault();
                    FillGroup(group, e.Row);
                }

                try
                {
                    // newGroup stays set when the submit throws, so a later end-edit of the same
                    // row tries the insert again.
                    context.SubmitChanges();
                    this.newGroup = null;
                }
                catch (SystemException) { }
            }
        }
    }
}
