using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Zenvatec.Forms;
using Zenvatec.Grids;
using Zenvatec.OutFileExport;
using Zenvatec.Scheduling;
using Zenvatec.TapWatch.Databases.DataEntities;
using Appointment = Infragistics.Win.UltraWinSchedule.Appointment;
using Resources = Zenvatec.Properties.Resources;

namespace Zenvatec
{
    /// <summary>
    /// The Main window's scheduler: the events that fall due, the out files that a run exports,
    /// the log rows, the grids' refresh and the database maintenance after a run, and the New
    /// Event and New Group tools.
    /// </summary>
    public partial class Main : Form
    {
        /// <summary>
        /// Set while no scheduler run has events queued: the next look for due appointments begins
        /// a new group of events, numbered from 1 again.
        /// </summary>
        private bool isFirstTimeForThisSchedulerGroup = true;

        /// <summary>The SortOrder that the last event queued in this group got.</summary>
        private int schedulerGroupSortOrder;

        /// <summary>
        /// Appointments that start after this (local) time and not after now are due at the next
        /// look; at first, those that start once the window is open.
        /// </summary>
        private DateTime eventsCheckedUntil = DateTime.Now;

        /// <summary>
        /// Queues the appointments that have fallen due since the last look: for each property of
        /// the appointment's group a Pending event at the appointment's start (UTC), unless the
        /// property already has an event of that appointment and start. Events are numbered in
        /// the order queued (after the events that RunAppointmentEventNext puts first, at 0).
        /// </summary>
        private void GetEventsToProcess(TapWatchDataContext cdc)
        {
            DateTime now = DateTime.Now;
            if (isFirstTimeForThisSchedulerGroup)
            {
                schedulerGroupSortOrder = 0;
                isFirstTimeForThisSchedulerGroup = false;
            }

            var dueAppointments = Context.SchedulerCalendarInfo.Appointments
                .Where(a => a.StartDateTime > eventsCheckedUntil && a.StartDateTime <= now && a.Tag is TapWatchAppointment)
                .OrderBy(a => a.StartDateTime).ToList();
            // The open calendar writes its appointments only when its window closes: the events
            // refer to the appointments' rows, so those are written first.
            if (dueAppointments.Any()) Context.SaveSchedulerData(cdc);
            foreach (Appointment appointment in dueAppointments)
            {
                Guid appointmentId = (Guid)appointment.DataKey;
                Guid groupId = ((TapWatchAppointment)appointment.Tag).GroupID;
                DateTime start = appointment.StartDateTime.ToUniversalTime();
                var properties = cdc.PropertyGroups.Where(pg => pg.GroupID == groupId).Select(pg => pg.Property).OrderBy(p => p.Name).ToList();
                foreach (Property property in properties)
                {
                    bool queued = cdc.AppointmentEvents.Any(ae => ae.AppointmentID == appointmentId && ae.PropertyID == property.ID && ae.Start == start);
                    if (!queued)
                        AddAppointmentEvent(cdc, appointment, property, AppointmentStatusType.Pending.ToString(), null, start, ++schedulerGroupSortOrder);
                }
            }
            eventsCheckedUntil = now;
        }

        /// <summary>
        /// The code of the out file format that the system settings name (the settings' default
        /// when there is no settings row).
        /// </summary>
        private static int GetOutFileFormatCodeFromSystemSettings(TapWatchDataContext cdc)
        {
            SystemSettings systemSettings = cdc.SystemSettings.FirstOrDefault() ?? new SystemSettings();
            return OutFileValueType.FromName(systemSettings.LastOutFileFormat).Code;
        }

        /// <summary>
        /// Writes the property's out file (see OutFileExportSettings) for the given periods into the
        /// system settings' out file folder, and adds its name to the sync's message, which goes
        /// to the event's log.
        /// </summary>
        private static void ExportOutFiles(TapWatchDataContext cdc, Property property, IEnumerable<OutFileExportSettings.ReadDetail> readDetails, AppointmentEvent appointmentEvent, DataLoggerStatus dataLoggerStatus)
        {
            Context.SetStatusMessage(Resources.OutFileExportStartingStatusMessage);
            var settings = new OutFileExportSettings(cdc.SystemSettings.FirstOrDefault() ?? new SystemSettings(), readDetails);

            var sequenceNumbers = settings.ReadDetails.Where(d => d.SequenceNumber.HasValue).Select(d => d.SequenceNumber).ToList();
            var reads = cdc.TransmitterPeriodicStates
                .Where(r => r.PropertyID == property.ID && sequenceNumbers.Contains(r.SequenceNumber))
                .Select(r => new
                {
                    r.SequenceNumber,
                    Transmitter = r.Transmitter.SerialNumber,
                    Meter = r.Transmitter.Meter.SerialNumber,
                    Unit = r.Transmitter.Meter.Unit.Name,
                    Building = r.Transmitter.Meter.Unit.Building.Name,
                    r.Count,
                    r.IsTamper,
                    r.IsBatteryLow,
                    r.IsInactive
                })
                .ToList();

            var propertyElement = new XElement("Property",
                new XAttribute("ID", property.ID),
                new XAttribute("Code", property.Code ?? string.Empty),
                new XAttribute("Name", property.Name ?? string.Empty));
            foreach (OutFileExportSettings.ReadDetail readDetail in settings.ReadDetails.Where(d => d.SequenceNumber.HasValue))
            {
                propertyElement.Add(new XElement("Period",
                    new XAttribute("SequenceNumber", readDetail.SequenceNumber.Value),
                    new XAttribute("ReadDate", readDetail.ReadDate.ToString("s")),
                    reads.Where(r => r.SequenceNumber == readDetail.SequenceNumber).OrderBy(r => r.Transmitter).Select(r => new XElement("Read",
                        new XAttribute("Transmitter", r.Transmitter ?? string.Empty),
                        new XAttribute("Meter", r.Meter ?? string.Empty),
                        new XAttribute("Unit", r.Unit ?? string.Empty),
                        new XAttribute("Building", r.Building ?? string.Empty),
                        new XAttribute("Count", r.Count),
                        new XAttribute("IsTamper", r.IsTamper),
                        new XAttribute("IsBatteryLow", r.IsBatteryLow),
                        new XAttribute("IsInactive", r.IsInactive)))));
            }

            var document = new XDocument(new XElement("OutFileExport",
                new XAttribute("Format", settings.Format.Name),
                new XAttribute("Created", DateTime.UtcNow.ToString("s") + "Z"),
                new XAttribute("EventID", appointmentEvent.ID),
                new XAttribute("EventStart", appointmentEvent.Start.ToString("s") + "Z"),
                propertyElement));

            string path = settings.GetFilePath(property, DateTime.Now);
            Directory.CreateDirectory(settings.Destination);
            document.Save(path);

            dataLoggerStatus.Message += (string.IsNullOrEmpty(dataLoggerStatus.Message) ? string.Empty : " ") + "Out file: " + path;
            Context.SetStatusMessage(Resources.OutFileExportCompletedStatusMessage);
        }

        /// <summary>
        /// A new log row (its own ID, created now) with the event's times, status, sort order and
        /// message, and the event's ID.
        /// </summary>
        private static AppointmentEventLog GetAppointmentEventLog(AppointmentEvent appointmentEvent)
        {
            return new AppointmentEventLog
            {
                ID = Guid.NewGuid(),
                Created = DateTime.UtcNow,
                Start = appointmentEvent.Start,
                End = appointmentEvent.End,
                AppointmentID = appointmentEvent.AppointmentID,
                Status = appointmentEvent.Status,
                ActualStart = appointmentEvent.ActualStart,
                PropertyID = appointmentEvent.PropertyID,
                SortOrder = appointmentEvent.SortOrder,
                AppointmentEventID = appointmentEvent.ID,
                Error = appointmentEvent.Error
            };
        }

        /// <summary>
        /// Reloads the to-do and event history grids, if open, on their own thread. The caller's
        /// data context has submitted its changes; the grids read theirs anew.
        /// </summary>
        private static void RefreshSchedulerGrids(TapWatchDataContext cdc)
        {
            SchedulerToDoGrid toDoGrid = Context.SchedulerToDoGrid;
            if (toDoGrid != null && toDoGrid.IsHandleCreated && !toDoGrid.IsDisposed)
                toDoGrid.BeginInvokeIfRequired(() => toDoGrid.SetDataSource());

            SchedulerEventHistoryGrid historyGrid = Context.SchedulerEventHistoryGrid;
            if (historyGrid != null && historyGrid.IsHandleCreated && !historyGrid.IsDisposed)
                historyGrid.BeginInvokeIfRequired(() => historyGrid.SetDataSource());
        }

        /// <summary>
        /// Compacts and/or repairs the cache database (on the calling thread, the scheduler's),
        /// reporting to the maintenance log.
        /// </summary>
        private static void RunDatabaseMaintenance(bool compact, bool repair)
        {
            using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
            {
                Context.SqlCeMaintenance.MaintDbAndRestore(compact, repair, dataContext);
            }
        }

        /// <summary>
        /// The New Event tool: the schedule form's appointment dialog for a new event on the
        /// calendar's active day, at the next hour; the event needs a property group first.
        /// </summary>
        private void CreateScheduleEvent()
        {
            if (scheduleForm == null || scheduleForm.IsDisposed) return;

            using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
            {
                if (!dataContext.Groups.Any())
                {
                    MessageBox.Show("You must first create at least one property group in order to create an event.", "No Groups", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            UltraCalendarInfo calendarInfo = Context.SchedulerCalendarInfo;
            DateTime start = calendarInfo.ActiveDay.Date.AddHours(DateTime.Now.Hour + 1);
            scheduleForm.appointmentDialog = new TapWatchAppointmentDialog(calendarInfo, new Appointment(start, start), false);
            scheduleForm.appointmentDialog.ShowDialog(scheduleForm);
        }

        /// <summary>
        /// The New Group tool: a group named "New Group" added in the grouping form's group view
        /// (saved by its data source) and made the active row, ready to be renamed.
        /// </summary>
        private void CreateNewScheduleGroup()
        {
            SchedulerGroupingForm groupingForm = MdiChildren.OfType<SchedulerGroupingForm>().FirstOrDefault();
            if (groupingForm == null) return;

            groupingForm.Activate();
            groupingForm.tabControl.ActiveTab = groupingForm.tabControl.Tabs["GroupView"];
            UltraGridRow row = groupingForm.schedulerGroupGroupViewGrid.DisplayLayout.Bands[0].AddNew();
            if (row != null)
            {
                row.Cells[Properties.Columns.SchedulerGroupsGroupViewGroupName].Value = Resources.DefaultNewGroupName;
                row.Update();
            }
        }
    }
}
