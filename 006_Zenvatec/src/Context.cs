using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Zenvatec.Forms;
using Zenvatec.Grids;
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
