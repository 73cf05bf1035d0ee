/*
 * Fills a grid with the scheduler's log of finished runs from the cache database, and deletes a
 * log entry when its grid row is deleted. The constructor loads all groups and appointments into
 * dictionaries, then reads each log entry joined to its property and looks up its appointment, and
 * that appointment's group, in memory. A log entry whose appointment is gone still appears, with
 * an empty event type and group. Row tags hold the log IDs that the delete handler uses.
 */
using System;
using System.Linq;
using Infragistics.Win.UltraWinDataSource;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.DataSources
{
    /// <summary>
    /// Grid source of the scheduler's event history (the AppointmentEventLog rows, one for each
    /// finished run), newest first, with the event type and group of their appointment, the
    /// property and the run's message; times in local time. A deleted row deletes its log row.
    /// </summary>
    class SchedulerEventHistoryDataSource : UltraDataSource
    {
        public SchedulerEventHistoryDataSource()
        {
            this.RowDeleted += new RowDeletedEventHandler(SchedulerEventHistoryDataSource_RowDeleted);

            this.Band.Columns.Add(Properties.Columns.SchedulerEventHistoryStart, typeof(DateTime));
            this.Band.Columns.Add(Properties.Columns.SchedulerEventHistoryActualStart, typeof(DateTime));
            this.Band.Columns.Add(Properties.Columns.SchedulerEventHistoryStatus, typeof(string));
            this.Band.Columns.Add(Properties.Columns.SchedulerEventHistoryEventType, typeof(string));
            this.Band.Columns.Add(Properties.Columns.SchedulerEventHistoryGroup, typeof(string));
            this.Band.Columns.Add(Properties.Columns.SchedulerEventHistoryPropertyName, typeof(string));
            this.Band.Columns.Add(Properties.Columns.PropertyListTapWatchCom, typeof(bool));
            this.Band.Columns.Add(Properties.Columns.SchedulerEventHistoryMessage, typeof(string));

            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                // Rows are only read here, so tracking is off; the delete handler opens its own
                // context.
                context.ObjectTrackingEnabled = false;
                var groupNames = context.Groups.ToDictionary(g => g.ID, g => g.Name);
                // ToList runs the query before ToDictionary, so the dictionary is built in memory,
                // keyed by appointment ID.
                var appointments = context.Appointments.ToList().ToDictionary(a => a.ID);

                // The inner join leaves out log entries whose property is not in the cache
                // database.
                var query = from ael in context.AppointmentEventLogs
                            join p in context.Properties on ael.PropertyID equals p.ID
                            orderby ael.Created descending
                            select new { ael.ID, ael.Start, ael.ActualStart, ael.Status, ael.AppointmentID, p.Name, p.IsTapWatchComSite, ael.Error };
                foreach (var item in query)
                {
                    Appointment appointment;
                    // TryGetValue leaves appointment null when it is missing; groupName stays null
                    // when there is no appointment, the appointment has no group, or the group is
                    // gone.
                    appointments.TryGetValue(item.AppointmentID, out appointment);
                    string groupName = null;
                    if (appointment != null && appointment.GroupID.HasValue)
                        groupNames.TryGetValue(appointment.GroupID.Value, out groupName);

                    // Values follow the column order declared above. Comparing IsTapWatchComSite
                    // with true turns a null flag into false for the check box.
                    this.Rows.Add(new object[] {
                        item.Start.ToLocalTime(),
                        item.ActualStart.HasValue ? item.ActualStart.Value.ToLocalTime() : (object)null,
                        item.Status,
                        appointment == null ? null : appointment.EventType,
                        groupName,
                        item.Name,
                        item.IsTapWatchComSite == true,
                        item.Error
                        }).Tag = item.ID;
                }
            }
        }

        static void SchedulerEventHistoryDataSource_RowDeleted(object sender, RowDeletedEventArgs e)
        {
            // A row without a tag, such as one added in the grid, has no log entry behind it.
            if (e.Row.Tag == null) return;

            Guid id = (Guid)e.Row.Tag;
            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                // Deleting by query does nothing when the entry is already gone, instead of
                // failing on a missing row.
                context.AppointmentEventLogs.DeleteAllOnSubmit(context.AppointmentEventLogs.Where(ael => ael.ID == id));
                context.SubmitChanges();
            }
        }
    }
}
