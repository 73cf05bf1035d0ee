/*
 * Lists the scheduler's events from the cache database and deletes an event when its grid row is
 * deleted. The constructor loads groups and appointments into dictionaries, then reads each event
 * joined to its property, ordered by SortOrder and then Start, and looks up its appointment and
 * group in memory. Row tags hold the event IDs. The delete handler removes the event only when its
 * status is not Active.
 */
using System;
using System.Linq;
using Infragistics.Win.UltraWinDataSource;
using Zenvatec.Scheduling;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.DataSources
{
    /// <summary>
    /// Grid source of the scheduler's events (the AppointmentEvent rows), in the order that the
    /// scheduler runs them, with the event type and group of their appointment and the property
    /// they run for; times in local time. A deleted row deletes its event, unless it is running.
    /// </summary>
    class SchedulerToDoDataSource : UltraDataSource
    {
        public SchedulerToDoDataSource()
        {
            this.RowDeleted += new RowDeletedEventHandler(SchedulerToDoDataSource_RowDeleted);

            this.Band.Columns.Add(Properties.Columns.SchedulerToDoStart, typeof(DateTime));
            this.Band.Columns.Add(Properties.Columns.SchedulerToDoActualStart, typeof(DateTime));
            this.Band.Columns.Add(Properties.Columns.SchedulerToDoStatus, typeof(string));
            this.Band.Columns.Add(Properties.Columns.SchedulerToDoEventType, typeof(string));
            this.Band.Columns.Add(Properties.Columns.SchedulerToDoGroup, typeof(string));
            this.Band.Columns.Add(Properties.Columns.SchedulerToDoPropertyName, typeof(string));
            this.Band.Columns.Add(Properties.Columns.PropertyListTapWatchCom, typeof(bool));

            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                // Rows are only read here, so tracking is off; the delete handler opens its own
                // context.
                context.ObjectTrackingEnabled = false;
                var groupNames = context.Groups.ToDictionary(g => g.ID, g => g.Name);
                var appointments = context.Appointments.ToList().ToDictionary(a => a.ID);

                // The join leaves out events whose property is missing; events with the same
                // SortOrder are ordered by their start time.
                var query = from ae in context.AppointmentEvents
                            join p in context.Properties on ae.PropertyID equals p.ID
                            orderby ae.SortOrder, ae.Start
                            select new { ae.ID, ae.Start, ae.ActualStart, ae.Status, ae.AppointmentID, p.Name, p.IsTapWatchComSite };
                foreach (var item in query)
                {
                    Appointment appointment;
                    // A missing appointment leaves event type and group empty; an appointment
                    // without a group, or with a group that is gone, leaves the group empty.
                    appointments.TryGetValue(item.AppointmentID, out appointment);
                    string groupName = null;
                    if (appointment != null && appointment.GroupID.HasValue)
                        groupNames.TryGetValue(appointment.GroupID.Value, out groupName);

                    // Comparing IsTapWatchComSite with true turns a null flag into false for the
                    // check box column.
                    this.Rows.Add(new object[] {
                        item.Start.ToLocalTime(),
                        item.ActualStart.HasValue ? item.ActualStart.Value.ToLocalTime() : (object)null,
                        item.Status,
                        appointment == null ? null : appointment.EventType,
                        groupName,
                        item.Name,
                        item.IsTapWatchComSite == true
                        }).Tag = item.ID;
                }
            }
        }

        static void SchedulerToDoDataSource_RowDeleted(object sender, RowDeletedEventArgs e)
        {
            // A row without a tag came from the grid itself and has no event behind it.
            if (e.Row.Tag == null) return;

            Guid id = (Guid)e.Row.Tag;
            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                // Status is stored as text, so Active is compared by its name. An event with that
                // status is kept in the database even though its grid row is removed.
                string active = AppointmentStatusType.Active.ToString();
                // When the event is missing or active, the query matches nothing and SubmitChanges
                // writes nothing.
                context.AppointmentEvents.DeleteAllOnSubmit(context.AppointmentEvents.Where(ae => ae.ID == id && ae.Status != active));
                context.SubmitChanges();
            }
        }
    }
}
