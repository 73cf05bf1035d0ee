using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Zenvatec.Forms;
using Zenvatec.Grids;
using Zenvatec.Scheduling;
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec
{
    /// <summary>
    /// What the program's windows share: the Main window, the cache database, the active property,
    /// form and entity, and the status bar's messages.
    /// </summary>
    public static class Context
    {
        /// <summary>The lines that the database maintenance log keeps before it is aged.</summary>
        private const int MaintenanceLogLines = 1000;

        private static SqlCeMaintenance sqlCeMaintenance;

        private static Infragistics.Win.UltraWinSchedule.UltraCalendarInfo schedulerCalendarInfo;

        public static Main MainForm { get; set; }

        /// <summary>The TCP ports of the serial multiplexer, from the settings.</summary>
        public static List<int> MuxPorts { get; set; }

        /// <summary>A new data context of the cache database that the start's settings name.</summary>
        public static TapWatchDataContext GetCacheDataContext()
        {
            return new CacheDB(Program.ApplicationConnectionSettings).GetDataContext();
        }

        /// <summary>Compact and repair of the cache database, made when first asked for.</summary>
        public static SqlCeMaintenance SqlCeMaintenance
        {
            get
            {
                if (sqlCeMaintenance == null)
                    sqlCeMaintenance = new SqlCeMaintenance(Program.ApplicationConnectionSettings, MaintenanceLogLines);
                return sqlCeMaintenance;
            }
        }

        public static Property ActiveProperty { get; set; }

        public static Guid? ActivePropertyID
        {
            get { return ActiveProperty == null ? (Guid?)null : ActiveProperty.ID; }
        }

        /// <summary>The data context that the active property was read with, while a job works on it.</summary>
        public static TapWatchDataContext ActivePropertyDataContext { get; set; }

        /// <summary>The Tag (the entity's ID) of the active grid row.</summary>
        public static object ActiveEntityID { get; set; }

        public static Form ActiveForm { get; set; }

        public static ReportsForm ReportsForm { get; set; }

        public static SchedulerToDoGrid SchedulerToDoGrid { get; set; }

        public static SchedulerEventHistoryGrid SchedulerEventHistoryGrid { get; set; }

        /// <summary>
        /// The scheduler's calendar, which the schedule form shows and the scheduler runs: read
        /// when first asked for from the cache database's Appointment rows (each the serialized
        /// calendar appointment, its DataKey the row's ID).
        /// </summary>
        public static Infragistics.Win.UltraWinSchedule.UltraCalendarInfo SchedulerCalendarInfo
        {
            get
            {
                if (schedulerCalendarInfo == null)
                {
                    var calendarInfo = new Infragistics.Win.UltraWinSchedule.UltraCalendarInfo();
                    using (TapWatchDataContext dataContext = GetCacheDataContext())
                    {
                        dataContext.ObjectTrackingEnabled = false;
                        foreach (Appointment row in dataContext.Appointments)
                        {
                            byte[] bytes = row.BigData ?? row.Data;
                            if (bytes == null) continue;
                            var appointment = Infragistics.Win.UltraWinSchedule.Appointment.FromBytes(bytes);
                            appointment.DataKey = row.ID;
                            calendarInfo.Appointments.Add(appointment);
                        }
                    }
                    schedulerCalendarInfo = calendarInfo;
                }
                return schedulerCalendarInfo;
            }
        }

        /// <summary>
        /// Writes the calendar's appointments to the Appointment table: a row for each new one, the
        /// data of each changed one (in BigData, and in Data too when it fits its 8000 bytes) and
        /// its group.
        /// Removed appointments are not looked for: the schedule form deletes their rows as they go.
        /// </summary>
        public static void SaveSchedulerData(TapWatchDataContext dataContext)
        {
            foreach (var appointment in SchedulerCalendarInfo.Appointments)
            {
                Guid id = (Guid)appointment.DataKey;
                byte[] bytes;
                using (var stream = new MemoryStream())
                {
                    appointment.Save(stream);
                    bytes = stream.ToArray();
                }

                Appointment row = dataContext.Appointments.FirstOrDefault(a => a.ID == id);
                if (row == null)
                {
                    row = new Appointment { ID = id };
                    dataContext.Appointments.InsertOnSubmit(row);
                }
                else if ((row.BigData ?? row.Data ?? new byte[0]).SequenceEqual(bytes))
                {
                    continue;
                }

                TapWatchAppointment tapWatchAppointment = appointment.Tag as TapWatchAppointment;
                row.GroupID = tapWatchAppointment == null ? (Guid?)null : tapWatchAppointment.GroupID;
                row.BigData = bytes;
                row.Data = bytes.Length <= 8000 ? bytes : null;
            }
            dataContext.SubmitChanges();
        }

        /// <summary>Set while the forms of a page are being opened.</summary>
        public static bool InitializingSiteForms { get; set; }

        public static bool LoadingRolesAndAccessForms { get; set; }

        public static bool PropertyListLoaded { get; set; }

        /// <summary>Set while a repeater grid listens to the RF network.</summary>
        public static bool RFMessageHandlerIsActive { get; set; }

        /// <summary>Set when the active property's site data is edited.</summary>
        public static bool IsPropertyModified { get; set; }

        /// <summary>
        /// Marks the active property modified in the cache database when its site data was edited,
        /// so that the next sync publishes it.
        /// </summary>
        public static void FlushPropertyModified()
        {
            if (!IsPropertyModified || ActiveProperty == null) return;
            using (TapWatchDataContext dataContext = GetCacheDataContext())
            {
                Property property = dataContext.Properties.FirstOrDefault(p => p.ID == ActiveProperty.ID);
                if (property != null)
                {
                    property.Modified = DateTime.UtcNow;
                    dataContext.SubmitChanges();
                }
            }
            IsPropertyModified = false;
        }

        /// <summary>The folder of the program's files, with a trailing separator.</summary>
        public static string InstallDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>Folders left out of the out-of-date check; the check waits until they are set.</summary>
        public static List<string> ExcludingFolders { get; set; }

        public static void SetConnectionMessage(string message)
        {
            SetStatusBarPanel(0, message);
        }

        public static void SetStatusMessage(string message)
        {
            SetStatusBarPanel(1, message);
        }

        public static void SetStatisticsMessage(string message)
        {
            SetStatusBarPanel(2, message);
        }

        private static void SetStatusBarPanel(int panel, string message)
        {
            Utility.TraceInformation(message, "Status");
            if (MainForm == null || MainForm.statusBar == null || MainForm.IsDisposed) return;
            MainForm.BeginInvokeIfRequired(() => MainForm.statusBar.Panels[panel].Text = message);
        }
    }
}
