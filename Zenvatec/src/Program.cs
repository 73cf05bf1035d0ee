/*
 * Starts the application and holds its process-wide state. Main runs the startup sequence in a
 * fixed order and then starts the message loop with the Main form. It enforces a single instance
 * with a named mutex and wires update hooks and the dial-up and PostgreSQL connection settings. It
 * registers the exception handlers and parses command-line options that can override the cache
 * database connection settings. It then checks or builds the cache database, loads the access
 * keys, purges old logs and authorizes the app. A separate background thread downloads a
 * version-info file and compares its first line with the running version, then warns about
 * engineering builds or offers a download. While the cache database is updated, a lazily created
 * status form shows the progress messages.
 */
using Zenvatec.Forms;
using Zenvatec.Grids;
using Zenvatec.Security;
using Zenvatec.TapWatch.Connectivity;
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Databases.DataEntities;
using PgDatabase = Zenvatec.TapWatch.LoggerWare.PgDatabase;
using Zenvatec.TapWatch.Shared.Security;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Configuration;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec
{
    /// <summary>
    /// Main.
    /// </summary>
    public static partial class Program
    {
        #region cache update enums
        // Updating the Cache Database - version gathering and version checking
        // Updating the version info on the server, i.e., WebClient()
        public static string TW3Version;
        /// <summary>
        /// Both fields are filled from the About form by CheckForNewerTW3Version; TW3Version is the
        /// value sent to the background check.
        /// </summary>
        public static string TW3DatabaseVersion;
        /// <summary>
        /// Background thread for checking for a new TapWatch3 version.
        /// </summary>
        public static Thread VersionThread;

        /// <summary>
        /// Uri of the TW3 version information file.
        /// </summary>
        static string TW3CurrentVersionInfoUri;

        enum VersionResult
        {
            Ok,
            Exit
        }

        enum Line
        {
            Version,
            DownloadUri,
            Text
        }
        #endregion

        /// <summary>
        /// Created on the first StatusFormOutput call. CloseStatusForm closes it but does not clear
        /// the field, so OpenStatusForm never creates a second one after that.
        /// </summary>
        static Zenvatec.Forms.StatusForm StatusForm;
        /// <summary>
        /// Event sent to any subscribers when a meaningful output event occurs.
        /// </summary>
        public static EventHandler Output;

        /// <summary>
        /// Created in Main with initial ownership and kept in a static field for the life of the
        /// process; a second launch finds the name already taken.
        /// </summary>
        static Mutex mutex;

        #region Defaults
        /// <summary>
        /// Setting this to false can prevent connecting to a data source that
        /// the connections set by the command line do not want to connect to.
        /// </summary>
        public static bool CanInitializeDataSource { get; private set; } = true;

        /// <summary>
        /// Cleared by the -q command-line option.
        /// </summary>
        public static bool CheckForUpdateOnStartup { get; private set; } = true;

        /// <summary>
        /// Default connection settings for the local cache database.
        /// </summary>
        public static ConnectionSettings ApplicationConnectionSettings = new Zenvatec.TapWatch.Databases.ConnectionSettings
        {
            DBName = Properties.Resources.CacheDBName,
            Folder = Properties.Resources.DataDirectory,
            FolderPath = Program.ApplicationFolderPath,
            SqlServerConnectionString = Properties.Settings.Default.SqlServerConnectionString,
            UseSqlServer = Properties.Settings.Default.UseSqlServer,
            SqlCommandTimeoutSecs = Properties.Settings.Default.SqlServerCommandTimeoutSecs
        };

        /// <summary>
        /// These connection settings are for the backups.
        /// </summary>
        public static ConnectionSettings BackupConnectionSettings = new Zenvatec.TapWatch.Databases.ConnectionSettings
        {
            Folder = Properties.Resources.BackupPath,
            FolderPath = Program.MyDocumentsFolderPath
        };
        #endregion

        /// <summary>
        /// Only flips the flag; the flag's effect depends on its readers, which are not in this
        /// class.
        /// </summary>
        public static void ResumeDataSourceInitialization() { CanInitializeDataSource = true; }
        public static void SuspendDataSourceInitialization() { CanInitializeDataSource = false; }

        /// <summary>
        /// Handles exceptions on the UI thread. The report is written to file with no message box,
        /// and the application keeps running instead of exiting as LogError does.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Utility.TraceInformation("Application_ThreadException() entered.");
            HandleError(e.Exception, false, true);      // file log only
        }

        #region Entry
        /// <summary>
        /// Windows Forms requires a single-threaded apartment on the UI thread for COM-based
        /// features such as dialogs and the clipboard.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Done manually for better control
            try
            {
                // Both calls must come before any window is created;
                // SetCompatibleTextRenderingDefault throws if a window already exists, and the
                // duplicate-instance message box below would be one.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // See if Process is already running...and there are not better ways to do this programmatically
                // and there arent... and if so, then exit.
                bool createdNew;
                // The mutex name is the application title. createdNew is false when another
                // process already holds it, and this instance then shows a notice and returns
                // without starting.
                mutex = new System.Threading.Mutex(true, Properties.Resources.ApplicationTitleCaption, out createdNew);
                if (createdNew == false)
                {
                    TopMostMessageBox.Show("An instance of " + Properties.Resources.ApplicationTitleCaption + " is already running.");
                    return;
                }

                // Create the list of Mux ports
                Context.MuxPorts = new List<int>();
                // Each setting string is parsed as an integer; a non-numeric entry throws and ends
                // startup through the catch at the bottom of Main.
                foreach (string s in Properties.Settings.Default.MuxPorts) Context.MuxPorts.Add(Convert.ToInt32(s));

                // These hooks are attached before the cache database is checked and updated
                // further down in Main.
                Update.Versions[20].PostAction = DeleteCheckinMonitorLayout;
                Update.Versions[23].PostAction = DeleteReadsGridLayout;
                Update.DeleteRasEntryIfExists = DialupClient.DeleteDefaultRasEntryIfExistsAndCreate;

                DialupClient.SetupRasEntryIfNotExists();

                // The static PostgreSQL connection is configured from settings and the security
                // client before anything below can open it.
                PgDatabase.PgConnection.Database = Properties.Settings.Default.RdlDatabase;
                PgDatabase.PgConnection.Username = Security.SecurityClient.RdlUsername;
                PgDatabase.PgConnection.Password = Security.SecurityClient.RdlPassword;
                PgDatabase.PgConnection.Local = Properties.Settings.Default.LoggerWareIsLocal;
                PgDatabase.PgConnection.Timeout = Properties.Settings.Default.DbConnectionTimeout;

                // Exceptions thrown before these handlers are registered are still caught by
                // Main's own try block.
                Application.ThreadException += new ThreadExceptionEventHandler( Application_ThreadException );

                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(LogError);
                TapWatch.Shared.Security.SystemKey.CheckSystemKey();
                Infragistics.Win.AppStyling.StyleManager.Load(Application.StartupPath + "\\TapWatch.isl", true);

                #region Process Command Line Parameters
                // i always points at the next unread argument, and options that take a value
                // consume it as well. For example, with "-d x.sdf -q", -d reads x.sdf and moves i
                // to 2, then -q moves it to 3 and the loop ends. A value option given last, such
                // as a lone "-d", fails its i < args.Length test and falls through to the usage
                // box.
                int i = 0;
                TW3CurrentVersionInfoUri = Properties.Settings.Default.TW3CurrentVersionInfoUri;
                while (i < args.Length)
                {
                    string arg = args[i++];
                    if (arg == "-q") CheckForUpdateOnStartup = false;
                    else if (arg == "-u" && i < args.Length) TW3CurrentVersionInfoUri = args[i++];
                    else if (arg == "-d" && i < args.Length) ApplicationConnectionSettings.DBName = args[i++];
                    else if (arg == "-f" && i < args.Length)
                    {
                        // FolderPath is emptied, so only the folder given on the command line
                        // remains in the cache database settings.
                        ApplicationConnectionSettings.Folder = args[i++];
                        ApplicationConnectionSettings.FolderPath = string.Empty;
                    }
                    else if (arg == "-c" && i < args.Length)
                    {
                        ApplicationConnectionSettings.SqlServerConnectionString = args[i++];
                        // Choosing a connection string also switches the settings to SQL Server,
                        // which the usage text says overrides any local database file.
                        ApplicationConnectionSettings.UseSqlServer = true;
                    }
                    else if (arg == "-m")
                    {
                        // If -m and other arguments are given, it should exit quickly.
                        DialupClient.SetupRasEntryIfNotExists();
                        // Exits with code 1 right away, so any options after -m are ignored.
                        Environment.Exit(1);
                    }
                    else
                    {
                        // Shown for any unrecognised option and for a value option with no value,
                        // after which the process exits with code 1.
                        TopMostMessageBox.Show(
                            "\r\nCommand Line Parameters:" +
                            "\r\n  -m to create modem/RAS entry and exit." +
                            "\r\n  -q to not check for updates." +
                            "\r\n  -u to specify URL to version info." +
                            "\r\n  -d to specify the database filename, e.g., TapWatch.sdf" +
                            "\r\n  -f to specify the path to the database, e.g., C:\\...\\TapWatch\\" +
                            "\r\n  -c to specify the connection string of an SQL server to connect to." +
                            "\r\nIf a SQL server is specified, it will be used over any local database file." + "\r\n",
                            "Usage",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);

                        Environment.Exit(1);
                    }
                }
                #endregion

                #region Always check CacheDB - Build and Setup
                // When the cache database exists its version is checked and it may be upgraded;
                // otherwise a new one is built. In both cases Setup and the lookup-table
                // repopulation below run afterwards.
                using( TapWatchDataContext context = Context.GetCacheDataContext() )
                {
                    Update.ResultDetail rd;
                    if(context.DatabaseExists())
                    {
                        // Progress messages from the check go to StatusFormOutput, which opens the
                        // status form only if a message arrives.
                        rd = Update.CheckDatabaseVersion(context, new SyncStatus(StatusFormOutput), Context.SqlCeMaintenance);
                        // OlderProgramVersion means the database is newer than this program, so
                        // startup stops before the message loop ever starts.
                        if (rd.ResultCode == Update.ResultCode.OlderProgramVersion)
                        {
                            TopMostMessageBox.Show(Properties.Resources.OlderProgramText);
                            Application.Exit();
                            return;
                        }
                        else CloseStatusForm();
                    } else
                    {
                        // A fresh database is built from the default settings, as changed by any
                        // -d, -f or -c options.
                        new CacheDB(Program.ApplicationConnectionSettings).Build();
                    }

                    // This resets the SyncCompleted to Sync.Idle...it was sync.completed and if set to success, the
                    // next synch will be too fast, therefore the we need to force it here and now to idle.
                    // The status bar will ge tresest to TWSYNC and the MainForm will get the current synch status.
                    Update.Setup(context, null);

                    //Repopulate the cache database from new data - will get versioninfo first
                    Update.PopulateLookupTables();

                    // The connection is closed explicitly before the using block disposes the
                    // context.
                    context.Connection.Close();
                }
                #endregion

                Security.SecurityClient.LoadAccessKeys();

                DialogResult keyResult = DialogResult.None;
                // keyResult stays None when a role is already loaded, so only a cancelled key
                // dialog stops startup; OK or any other result continues.
                if (Security.SecurityClient.IsRoleNone)
                {
                    keyResult = new RequestAndImportKey(Properties.Settings.Default.EnableBackDoor).ShowDialog();
                }
                if (keyResult == DialogResult.Cancel)
                {
                    Application.Exit();
                    return;
                }

                // The event log is purged with a 0-day argument, while the appointment event table
                // keeps the number of days set by SchedulerHistoryPurgeDays.
                Update.PurgeLogByDays(Context.GetCacheDataContext(), Update.LogTable.AppointmentEventLog, 0);
                Update.PurgeLogByDays(Context.GetCacheDataContext(), Update.LogTable.AppointmentEvent, Properties.Settings.Default.SchedulerHistoryPurgeDays);

                // The RAS connection has to stay open in-order to send the modem init string
                // ...it is now not disconnected by windows and modem must be reset by power cycle.
                DialupClient.DisconnectModem();

                // The app-access authorization runs before the main form is created.
                SetupAppAccess();

                GC.KeepAlive(mutex);

                // Blocks until the main form closes; the mutex is released when the process ends.
                Application.Run(new Main());
            }
            catch (Exception e)
            {
                // Startup failures are reported with both a file and a message box. After the loop
                // has started, UI-thread exceptions usually go to Application_ThreadException
                // instead.
                HandleError(e, true, true);
            }
        }
        #endregion

        #region Misc
        /// <summary>
        /// Unlock the secure code.
        /// </summary>
        static void SetupAppAccess()
        {
            byte[] appStartupPath = { /* app access key placeholder */ };
            EchoStream.Framework.Support.AppAccess.Authorize(appStartupPath);
        }

        /// <summary>
        /// Creates a temporary grid only to delete its saved layout; the using block disposes the
        /// grid. Main attaches this as an update post action.
        /// </summary>
        static void DeleteCheckinMonitorLayout(object sender, EventArgs e)
        {
            using (CheckinMonitorGrid checkinMonitorGrid = new CheckinMonitorGrid()) {
                checkinMonitorGrid.DeleteLayout();
            }
        }

        /// <summary>
        /// Does the same for the reads grid layout and is attached to a later update entry.
        /// </summary>
        static void DeleteReadsGridLayout(object sender, EventArgs e)
        {
            using (ReadGrid readGrid = new ReadGrid())
            {
                readGrid.DeleteLayout();
            }
        }
        #endregion

        #region Update Check
        /// <summary>
        /// Returns without checking when the startup setting is off or the About form reports no
        /// assembly version. The check itself runs on a background thread, so it never keeps the
        /// process alive at exit. pause is passed to Thread.Sleep, so it is in milliseconds.
        /// </summary>
        public static void CheckForNewerTW3Version(bool showNoConnectionMessageBox, int pause)
        {
            if (!Properties.Settings.Default.CheckForNewTW3VersionOnStartup) return;

            About about = new About();
            TW3Version = about.AssemblyVersion;
            TW3DatabaseVersion = about.DatabaseVersion;

            if (string.IsNullOrEmpty(TW3Version)) return;

            VersionThread = new Thread(CheckForVersion);
            VersionThread.IsBackground = true;
            VersionThread.Start(new VersionDetail
            {
                Version = TW3Version,
                ShowNoConnectionMessageBox = showNoConnectionMessageBox,
                Pause = pause
            });
        }

        /// <summary>
        /// Main thread for checking for an update of TapWatch3.  Interrogates the server for an update and a displays a message
        /// with a link to the new version.  The new version is download via explorer.
        /// </summary>
        static void CheckForVersion(object versionInfo)
        {
            VersionDetail versionDetail = (VersionDetail)versionInfo;
            try
            {
                if (versionInfo == null) return;

                // The check waits only when the pause is positive; zero or a negative value starts
                // it at once.
                if (versionDetail.Pause > 0) System.Threading.Thread.Sleep(versionDetail.Pause);

                System.Net.WebClient webClient = new System.Net.WebClient();
                String uri = TW3CurrentVersionInfoUri;

                // The URI is the configured setting unless the -u option replaced it.
                System.IO.Stream stream = webClient.OpenRead(new System.Uri(uri));
                if (stream != null)
                {
                    System.IO.StreamReader streamReader = new System.IO.StreamReader(stream);
                    List<string> linesFromServer = new List<string>();
                    string s;
                    while ((s = streamReader.ReadLine()) != null)
                    {
                        // Lines are trimmed, so surrounding spaces in the file do not affect the
                        // version comparison.
                        linesFromServer.Add(s.Trim());
                    }

                    streamReader.Close();

                    stream.Close();

                    if (linesFromServer.Count == 0)
                    {
                        // no information of version
                        return;
                    }

                    if (CompareVersionStrings(versionDetail.Version, linesFromServer[(int)Line.Version]) > 0 || versionDetail.Version.CompareTo("0.0.0.0") == 0)
                    {
                        // Local version is newer than the server's or "0.0.0.0", so this must be an Engineering Build.
                        Context.MainForm.InvokeIfRequired(() => DisplayReleaseCandidateWarning());
                        return;
                    }

                    // Equal versions end the check silently.
                    if (CompareVersionStrings(versionDetail.Version, linesFromServer[(int)Line.Version]) == 0)
                    {
                        // we're up-to-date.
                        return;
                    }

                    // we're out-of-date.
                    string uriToDownloadProgram = linesFromServer.Count == (int)Line.DownloadUri ? Properties.Settings.Default.DownloadTapWatchUriDefault : linesFromServer[(int)Line.DownloadUri];
                    string messageToShow = string.Format(Properties.Resources.NewVersionExistsText, uriToDownloadProgram);
                    string textToDisplay = string.Empty;

                    // Every line from index 2 onward is joined with no separator, so the XML
                    // message may span several lines of the file.
                    if (linesFromServer.Count > (int)Line.Text)
                    {
                        for (int i = (int)Line.Text; i < linesFromServer.Count; i++) textToDisplay += linesFromServer[i];
                    }

                    string message = messageToShow;
                    // If the text is empty, is not XML, or has no element with the configured tag,
                    // the exception is traced and the formatted new-version text is shown instead.
                    try
                    {
                        System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                        xmlDoc.LoadXml(textToDisplay);
                        message = xmlDoc.GetElementsByTagName(Properties.Resources.VersionMessageBoxTag)[0].InnerText;
                    }
                    catch (Exception ex)
                    {
                        Utility.TraceInformation("CheckForVersion exception.  This may be normal.  Ex: " + ex);
                    }

                    // OK opens the download URI and then exits the application; Cancel leaves the
                    // application running unchanged.
                    if (MessageBox.Show(Context.MainForm, message, Properties.Resources.NewVersionExistsCaption, MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        try
                        {
                            // Process.Start with a URL hands it to the system's default handler,
                            // such as the browser.
                            System.Diagnostics.Process.Start(uriToDownloadProgram);
                        }
                        catch (System.Threading.ThreadAbortException) { return; }
                        catch (Exception ex)
                        {
                            Utility.TraceInformation("CheckForVersion() load new version prompt exception.  Ex: " + ex);
                            MessageBox.Show(Context.MainForm, Properties.Resources.CannotNavigateToDownloadSiteText);
                            return;
                        }

                        // The application exits only if starting the download did not throw; on
                        // failure the user gets a notice and the application keeps running.
                        Application.Exit();
                        return;
                    }
                }
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                // Network errors, a bad URI or a server file with too few lines all end up here.
                // The user sees a message only when the caller asked for one.
                Utility.TraceInformation("Program.CheckForVersion() Exception hit.  Showing no connection to Internet?  Ex: " + ex);
                if (versionDetail.ShowNoConnectionMessageBox) MessageBox.Show(Context.MainForm, Properties.Resources.NoConnectionToInternetText);
            }
        }

        private class VersionDetail
        {
            public string Version { get; set; }
            public bool ShowNoConnectionMessageBox { get; set; }
            public int Pause { get; set; }
        }

        private static int CompareVersionStrings(string a, string b)
        {
            Version va, vb;
            try
            {
                va = new Version(a);
                vb = new Version(b);
            }
            catch (Exception)
            {
                return a.CompareTo(b);
            }
            return va.CompareTo(vb);
        }

        /// <summary>
        /// Reuses the cancel dialog as a one-button warning by relabelling its cancel button OK.
        /// Any failure while showing it is only traced.
        /// </summary>
        static void DisplayReleaseCandidateWarning()
        {
            using (CancelDialogForm form = new CancelDialogForm())
            {
                try
                {
                    form.ShowInTaskbar = true;
                    form.TopMost = true;
                    form.TextLabel.Text = Properties.Resources.EngineeringBuildText;
                    form.Text = Properties.Resources.WarningCaption;
                    form.Focus();
                    form.CancelButton.Text = "OK";
                    form.CancelButton.Focus();
                    form.ShowDialog();
                }
                catch (Exception ex)
                {
                    Utility.TraceInformation("Program.DisplayReleaseCandidateWarning() Failed.  Exception: " + ex);
                }
            }
        }
        #endregion

        #region User Folders
        /// <summary>
        /// Returns a file path to a place for an application to store it's own files.
        /// </summary>
        public static string ApplicationFolderPath
        {
            // This is the machine-wide application data folder shared by all users; it is the
            // default FolderPath for the cache database.
            get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData); }
        }

        /// <summary>
        /// Returns a file path to the current users documents.
        /// </summary>
        public static string MyDocumentsFolderPath
        {
            // Resolves to the current user's Documents folder and is the base path for backups.
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
        }
        #endregion

        #region StatuForm
        /// <summary>
        /// Opens the status form on first use and appends each message through the main form's
        /// BeginInvokeIfRequired. DoEvents then pumps pending window messages so the form can
        /// repaint while the startup code that called this is still busy.
        /// </summary>
        public static void StatusFormOutput(SyncStatusChangedEventArgs syncstatuschangedeventargs)
        {
            if (StatusForm == null) OpenStatusForm();
            // Returns silently if the form could not be created or has been closed, since closing
            // a form opened with Show disposes its text box.
            if (StatusForm == null || StatusForm.textBox == null || StatusForm.textBox.IsDisposed) return;

            Context.MainForm.BeginInvokeIfRequired(()=> StatusForm.textBox.AppendText(syncstatuschangedeventargs.StatusMessage));
            Application.DoEvents();
        }
        #endregion

        static void OpenStatusForm()
        {
            // Only one status form is ever created, even if this is called again.
            if (StatusForm != null) return;

            StatusForm = new StatusForm
            {
                Text = "Please Wait While Updating TapWatch3 Database..."
            };
            StatusForm.Show();
        }

        public static void CloseStatusForm()
        {
            // Does nothing if no progress message ever opened the form.
            if (StatusForm != null) StatusForm.Close();
        }

        public static void Restart() { Application.Restart(); }

        public static void RaiseOutput(string s)
        {
            // The text is sent as the sender argument with a newline prefix and null event args,
            // so "Done" reaches subscribers as a new line followed by Done. Nothing happens when
            // no one has subscribed.
            if (Output != null) Output(Environment.NewLine + s, null);
        }
    }
}
