/*
 * The application's main window. The constructor shows a splash form and builds the components. It
 * then hides almost every toolbar tool, re-shows a fixed set, groups the navigation buttons, and
 * subscribes to connection, data logger sync and security events. Tool state changes go through
 * ConfigureTool and ConfigureToolEnabled, which hand the change to BeginInvokeIfRequired. The
 * scheduler timer and button depend on a user setting and on scheduler access, both checked in
 * CheckIfSchedulerDisabled. AddAppointmentEvent stores a per-property status for a schedule
 * appointment, inserting a row or updating an existing one.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DotRas;
using Infragistics.Documents.Excel;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Zenvatec.DataLogger.EzIpClient;
using Zenvatec.Forms;
using Zenvatec.Security;
using Zenvatec.TapWatch.Connectivity;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Shared;
using Service = Zenvatec.DataLogger.EzIpClient.Service;

namespace Zenvatec
{
    public partial class Main : Form
    {
        private bool inScheduler = false;
        private bool IsCancelScheduler = false;
        
        public SplashForm SplashForm { get; set; }
        
        private const string OtherText = "Other";

        public event EventHandler<EventArgs> ComPortSnifferGridFilterClearing;
        // Since we do a lot of confirmation dialogs asking if the user should save, trying to keep them from having 3-4 of these things per every click in a row.
        private static bool alreadyWarned;
        private static bool isSchedulerSync = false;

        /// <summary>
        /// Starts as "GoProperties", set in the constructor.
        /// </summary>
        private string LastActiveToolKey
        {
            get { return _lastActiveToolKey; }
            set { _lastActiveToolKey = value; }
        }

        // An string with the name of the initial backup that we are starting (used in cancelling imports).
        private static string TempBackupFilename;
        private static System.Threading.Thread MessageBoxThread;
        Zenvatec.Forms.CancelDialogForm CancelImportDialogForm;
        public bool IsClosing;
        private bool ToolbarExit;
        public event EventHandler<EventArgs> SchedulerChanged;
        public event EventHandler<CancelEventArgs> CancelableSaveCheck;

        private string _lastActiveToolKey;
        private bool _canceling;
        private static bool wasSyncButtonEnabled;
        private static bool wasEnableRFButtonEnabled;
        private static bool wasDisconnectButtonEnabled;
        private static bool connectivityControlMessageAlreadyDisplayed;
        private static GenericDataGridViewForm DataGridViewForm;
        internal static PropertyListForm PropertyListForm;
        private DataLoggerStatus DataLoggerStatus = new DataLoggerStatus();
        private ScheduleForm scheduleForm;
        private ScheduleSettingsForm scheduleSettingsForm;
        private System.Threading.Thread schedulerThread = null;

        private TapWatchToolbarsDockArea _Main_Toolbars_Dock_Area_Left;
        private TapWatchToolbarsDockArea _Main_Toolbars_Dock_Area_Right;
        private TapWatchToolbarsDockArea _Main_Toolbars_Dock_Area_Top;
        private TapWatchToolbarsDockArea _Main_Toolbars_Dock_Area_Bottom;
        public TapWatchStatusBar statusBar;
        public UltraToolbarsManager ToolbarsManager;
        protected internal UltraTabbedMdiManager mdiManager;
        internal AutoHideControl _MainAutoHideControl;
        internal UltraDockManager dockManager;
        internal UnpinnedTabArea _MainUnpinnedTabAreaTop;
        internal UnpinnedTabArea _MainUnpinnedTabAreaBottom;
        internal UnpinnedTabArea _MainUnpinnedTabAreaLeft;
        internal UnpinnedTabArea _MainUnpinnedTabAreaRight;
        internal BackgroundWorker synchronizationWorker;
        private System.Windows.Forms.Timer schedulerTimer;
        private BackgroundWorker schedulerWorker;
        public System.Windows.Forms.Timer RfNetworkPingTimer;
        private IContainer components = null;

        private bool Canceling
        {
            get { return _canceling; }
            set { _canceling = value; }
        }

        public Main()
        {
            // Set before the splash form and the components are created.
            Context.MainForm = this;
            System.Threading.Thread.CurrentThread.Name = "TapWatch3";
            // Taken from a user setting. When false, WinForms does not throw when a control is
            // touched from a thread other than the one that created it.
            CheckForIllegalCrossThreadCalls = Zenvatec.Properties.Settings.Default.CheckForIllegalCrossThreadCalls;

            // The splash is shown before InitializeComponent, so it is on screen while the
            // toolbars and docking components are built.
            this.SplashForm = new Zenvatec.Forms.SplashForm(this);
            this.SplashForm.Show();
            this.InitializeComponent();
            this.Shown += new EventHandler(this.Main_Shown);
            this.Canceling = false;
            this.LastActiveToolKey = "GoProperties";
            
            // InitializeTools hides every tool except the four navigation keys. The next lines
            // then show Go, GoProperties and GoRolesAndAccess. GoScheduler is left to
            // CheckIfSchedulerDisabled at the end of the constructor.
            this.InitializeTools();
            this.ConfigureTool("Go", true, true);
            this.ConfigureTool("GoProperties", true, true);
            this.ConfigureTool("GoRolesAndAccess", true, true);
            this.ClientSize = new Size(1016, 700);

            #region BeforeToolDropdown events
            // The File and Edit menus get handlers that run before they drop down.
            ToolbarsManager.Tools["Edit"].BeforeToolDropdown += new BeforeToolDropdownEventHandler(Main_BeforeEditToolDropdown);
            ToolbarsManager.Tools["File"].BeforeToolDropdown += new BeforeToolDropdownEventHandler(Main_BeforeToolDropdown);
            #endregion

            // Configure the Property, NLM, Roles&Access toolbar buttons as a command group.
            ToolbarsManager.OptionSets.Add(false, "Navigation");
            ((StateButtonTool)ToolbarsManager.Tools["GoProperties"]).OptionSetKey = "Navigation";
            ((StateButtonTool)ToolbarsManager.Tools["GoScheduler"]).OptionSetKey = "Navigation";
            ((StateButtonTool)ToolbarsManager.Tools["GoRolesAndAccess"]).OptionSetKey = "Navigation";

            // These are static events, so once subscribed they keep a reference to this form.
            ConnectionWatcher.Connected += this.Connection_Connected;
            ConnectionWatcher.Disconnected += this.Connection_Disconnected;
            DataLoggerClient.SyncStarted += new EventHandler<EventArgs>(this.DataLoggerClient_SyncStarted);
            DataLoggerClient.SyncEnded += new EventHandler<EventArgs>(this.DataLoggerClient_SyncEnded);
            DataLoggerClient.ErrorOccurred += new EventHandler<DataLoggerClientErrorEventArgs>(this.DataLoggerClient_ErrorOccurred);
            DataLoggerClient.NonMatchingPropertiesSynced += new EventHandler<DataLoggerClientErrorEventArgs>(this.DataLoggerClient_NonMatchingPropertiesSynced);

            SecurityClient.SecurityContextChanged += new EventHandler<EventArgs>(this.SecurityClient_SecurityContextChanged);

            // Disconnected by default.
            Context.SetConnectionMessage(Zenvatec.Properties.Resources.ConnectionStatusDisconnected);

            this.SetupTapWatchComDeviceWebClient();

            // Runs last, after the blanket tool reset, so the scheduler button and timer reflect
            // the setting and the current scheduler access.
            this.CheckIfSchedulerDisabled();
        }

        /// <summary>
        /// The button's visibility follows scheduler access, and its enabled state follows the
        /// setting. The timer runs only when both allow it. For example, with access granted and
        /// the setting disabled, the caption becomes "Scheduler (Disabled)", the button is visible
        /// but disabled, and the timer is off. With no access, the button is hidden and the timer
        /// is off whatever the setting.
        /// </summary>
        public void CheckIfSchedulerDisabled()
        {
            if (Zenvatec.Properties.Settings.Default.IsSchedulerDisabled)
            {
                this.BeginInvokeIfRequired(() => this.ToolbarsManager.Tools["GoScheduler"].SharedProps.Caption = "Scheduler" + Environment.NewLine + "(Disabled)");
            }

            this.BeginInvokeIfRequired(() => this.schedulerTimer.Enabled = !Zenvatec.Properties.Settings.Default.IsSchedulerDisabled && SecurityClient.HasSchedulerAccess);

            ConfigureTool("GoScheduler", SecurityClient.HasSchedulerAccess, !Zenvatec.Properties.Settings.Default.IsSchedulerDisabled);
        }

        /// <summary>
        /// The tool is looked up on the calling thread. Only the Enabled assignment is passed to
        /// BeginInvokeIfRequired.
        /// </summary>
        public void ConfigureToolEnabled(string toolKey, bool enabled)
        {
            ToolBase tool = this.ToolbarsManager.Tools[toolKey];
            this.BeginInvokeIfRequired(() => 
            {
                tool.SharedProps.Enabled = enabled;
            });
        }

        /// <summary>
        /// The lookup happens on the calling thread. The visibility and enabled changes are applied
        /// inside the BeginInvokeIfRequired delegate, and that delegate skips the update when the
        /// lookup returned null.
        /// </summary>
        public void ConfigureTool(string toolKey, bool visible, bool enabled)
        {
            ToolBase tool = this.ToolbarsManager.Tools[toolKey];
            this.BeginInvokeIfRequired(() =>
            {
                if (tool != null)
                {
                    tool.SharedProps.Visible = visible;
                    tool.SharedProps.Enabled = enabled;
                }
            });
        }

        /// <summary>
        /// Works the same as the overload above, but also replaces the caption inside the same
        /// delegate.
        /// </summary>
        public void ConfigureTool(string toolKey, bool visible, bool enabled, string caption)
        {
            ToolBase tool = this.ToolbarsManager.Tools[toolKey];
            this.BeginInvokeIfRequired(() =>
            {
                if (tool != null)
                {
                    tool.SharedProps.Visible = visible;
                    tool.SharedProps.Enabled = enabled;
                    tool.SharedProps.Caption = caption;
                }
            });
        }

        /// <summary>
        /// SuspendLayout and ResumeLayout(false) batch the many tool changes. Passing false means
        /// no layout pass is forced when layout resumes.
        /// </summary>
        public void InitializeTools()
        {
            this.SuspendLayout();

            // Turn off all the buttons
            foreach (ToolBase tool in this.ToolbarsManager.Tools)
            {
                // The four navigation keys are excluded, so their visibility and enabled state
                // survive the reset.
                if (tool.Key != "Go" && tool.Key != "GoProperties" && tool.Key != "GoScheduler" && tool.Key != "GoRolesAndAccess")
                {
                    // Every other tool is left enabled but hidden. Making a tool visible later is
                    // then enough to make it usable, unless it is disabled again.
                    tool.SharedProps.Enabled = true;
                    tool.SharedProps.Visible = false;
                }
            }

            // These captions carry a {0} placeholder for text substituted later.
            this.ToolbarsManager.Tools["NewItem"].SharedProps.Caption = "{0}";
            this.ToolbarsManager.Tools["Delete"].SharedProps.Caption = "Delete {0}";
            this.ToolbarsManager.Tools["ExportCurrentToExcel"].SharedProps.Caption = "Export {0}";
            this.ToolbarsManager.Tools["FileImportFromExcel"].SharedProps.Caption = "Import {0}";

            // Only the File, Edit and Help menus and their items come back. The clipboard items
            // are visible but disabled.
            this.ConfigureTool("File", true, true);
            this.ConfigureTool("Exit", true, true);
            this.ConfigureTool("Security", false, false);
            this.ConfigureTool("Edit", true, true);
            this.ConfigureTool("Copy", true, false);
            this.ConfigureTool("Cut", true, false);
            this.ConfigureTool("DeleteText", true, false);
            this.ConfigureTool("Paste", true, false);
            this.ConfigureTool("Help", true, true);
            this.ConfigureTool("HelpCheckForUpdates", true, true);
            this.ConfigureTool("About", true, true);
            this.ConfigureTool("ReportABug", true, true);

            // The connectivity buttons get their state from ManualConnectivityManager after the
            // blanket hide above.
            ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Saves one status row per appointment, property and start time, and calls SubmitChanges
        /// on every call. Calling it twice with the same appointment, property and start, first
        /// with status "A" and then "B", leaves one row with status "B". ActualStart, End and
        /// SortOrder keep the values from the first call.
        /// </summary>
        private static void AddAppointmentEvent(TapWatchDataContext dataContext, Infragistics.Win.UltraWinSchedule.Appointment appointment, Property property, string status, DateTime? actualStart, DateTime start, int sortOrder)
        {
            // Find out if the event already exists, and if the event exists, update it.
            Guid appointmentId;
            // A normal appointment's DataKey is its own ID. For a variance, the DataKey is the
            // variance ID, which is mapped to its parent AppointmentID through the Variances
            // table. If no variance matches, FirstOrDefault yields Guid.Empty.
            if (!appointment.IsVariance)
                appointmentId = (Guid)appointment.DataKey;
            else
                appointmentId = dataContext.Variances.Where(v => v.ID == (Guid)appointment.DataKey).Select(v => v.AppointmentID).FirstOrDefault();

            // An existing event is matched on all three values: the resolved appointment ID, the
            // property ID and the exact start.
            AppointmentEvent appointmentEvent = dataContext.AppointmentEvents.Where(a => a.AppointmentID.Equals(appointmentId) && a.PropertyID.Equals(property.ID) && a.Start.Equals(start)).FirstOrDefault();
            if (appointmentEvent == null)
            {
                appointmentEvent = new AppointmentEvent() { ID = Guid.NewGuid(), Created = DateTime.UtcNow };
                appointmentEvent.PropertyID = property.ID;
                appointmentEvent.ActualStart = actualStart;
                appointmentEvent.AppointmentID = appointmentId;
                // At creation, End is stamped with the current UTC time, not derived from the
                // appointment.
                appointmentEvent.End = DateTime.UtcNow;
                appointmentEvent.Start = start;
                appointmentEvent.SortOrder = sortOrder;
                dataContext.AppointmentEvents.InsertOnSubmit(appointmentEvent);
            }
            // Set in both the insert and the update case. This is the only field an existing row
            // gets from later calls.
            appointmentEvent.Status = status;
            dataContext.SubmitChanges();
        }
    }
}
