/*
 * Handles the main form's toolbar clicks by switching on the clicked tool's key. The branches
 * cover sync and connectivity, Excel and backup import and export, security-key dialogs, reports,
 * and switching between sets of MDI child forms. Many branches first call DidUserCancel, which
 * runs the dirty-forms check. When the user backs out from a navigation state button,
 * DidUserCancel re-checks the previous button and sets Canceling, and the top of ToolClick then
 * swallows the next click. Navigation closes every MDI child while data-source initialization is
 * suspended, then opens the form set for the chosen area. An OnPaint override posts a check that
 * warns once when the cached site data is older than the last database update date.
 */
using System.IO;
namespace Zenvatec
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Data.OleDb;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows.Forms;
    using Zenvatec.Forms;
    using Zenvatec.Security;
    using Infragistics.Win.UltraWinToolbars;
    using Infragistics.Win.UltraWinGrid;
    using Infragistics.Win.UltraWinGrid.ExcelExport;
    using Infragistics.Win.UltraWinEditors;
    using Infragistics.Win.UltraWinTabControl;
    using Infragistics.Win.UltraWinSchedule;
    using Infragistics.Win.UltraWinStatusBar;
    using Infragistics.Win;
    using Zenvatec.Logging;
    using System.Configuration;
    using System.Net.NetworkInformation;
    using System.Linq;
    using Zenvatec.TapWatch.Shared.Security;
    using System.Xml.Serialization;
    using Zenvatec.TapWatch.Connectivity;
    using Zenvatec.TapWatch.Databases;
    using Zenvatec.TapWatch.Databases.DataEntities;
    using DataEntities = Zenvatec.TapWatch.Databases.DataEntities;
    using System.Data.Linq;
    using Zenvatec.Grids;
    using Infragistics;
    using Zenvatec.TapWatch.LoggerWare;
    using Zenvatec.TapWatch.LoggerWare.PgDatabase;
    using Exception = System.Exception;

    using WF = Infragistics.Win.UltraWinToolbars.ToolbarSettings;

    /// <summary>
    /// The main TapWatch form.
    /// </summary>
    public partial class Main : Form
    {
        #region DESTRUCTORS (1)

        #endregion

        #region METHODS (56)

        #region EVENTS (11)

        #region TAPWATCH MAIN EVENTS (10)

        /// <summary>
        /// Every toolbar click enters here. DidUserCancel sets Canceling just before it re-checks
        /// the previously active state button, so this guard swallows the next click that arrives.
        /// </summary>
        private void toolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        { if (Canceling)
          { Utility.TraceInformation("toolbarsManager_ToolClick() being cancelled.  Turn cancelling off and returning");
            // The flag is cleared before returning so that only that one click is skipped. Later
            // clicks are handled normally.
            Canceling = false; return;
          }
          // Keys without a case fall to default, which only acts on checked state buttons in the
          // Navigation option set.
          switch (e.Tool.Key) 
          { case "FileConnectSynchronize": 
              if (!ManualConnectivityManager.IsManuallySynchronizing)
              { if (DidUserCancel(e)) break; Context.SetStatusMessage(Properties.Resources.SyncStartedText);
                // The manual sync starts first, then the logger client's synchronizing flag is
                // cleared and the connectivity buttons are re-enabled or disabled to match the new
                // state.
                ManualConnectivityManager.InitiateManualSync(); DataLoggerClient.ClearIsSynchronizing();
                ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();
              }
              else TopMostMessageBox.Show("Sync in progress, please wait.", "Sync In Progress", MessageBoxButtons.OK, MessageBoxIcon.Warning);
              break;
            case "FileConnectEnableRF":
              ManualConnectivityManager.EnableDisableRF(true); 
              break;
            case "Disconnect":
              // DisconnectAll runs when the scheduler is not active, or when its thread is null or
              // no longer alive. Only a live scheduler thread sends this click to
              // CheckCancelScheduler instead.
              if ((!InScheduler || schedulerThread == null || !schedulerThread.IsAlive))
                ManualConnectivityManager.DisconnectAll();
              else CheckCancelScheduler();
              break;
            case "ConnectToPropertyNotInList":
              // The dialog itself is later passed to RunWorkerAsync as the worker argument, so the
              // background work reads the user's choices from this form.
              ConnectNowForm newSyncForm = new ConnectNowForm();
              if (newSyncForm.ShowDialog() == DialogResult.OK)
              { if (!DataLoggerClient.IsSynchronizing)
                { if (synchronizationWorker.IsBusy)
                  { synchronizationWorker.CancelAsync();
                    // This waits up to about 10 seconds for the worker to finish after
                    // cancellation. If the worker is still busy afterwards, the new sync is
                    // silently not started.
                    int t = 10;
                    // Application.DoEvents keeps the UI thread pumping messages between one-second
                    // sleeps. BackgroundWorker posts its completion back to this thread, so
                    // without the pump IsBusy could stay true for the whole wait.
                    while (synchronizationWorker.IsBusy && t-- > 0) { Application.DoEvents(); Thread.Sleep(1000); }
                  }
                  // IsBusy is checked again here because the wait loop can end on its countdown
                  // while the worker is still running.
                  if (!synchronizationWorker.IsBusy) synchronizationWorker.RunWorkerAsync(newSyncForm);
                }
                else TopMostMessageBox.Show("Sync in progress, please wait.", "Sync In Progress", MessageBoxButtons.OK, MessageBoxIcon.Warning);
              }
              break;
            case "UserSettings":
              break;
            case "ReportABug":
              BugReportForm bF = new BugReportForm();
              bF.ShowDialog();
              break;
            case "HelpCheckForUpdates":
              { WaitCursor waitCursor = new WaitCursor();
                // The wait cursor is disposed in finally, so the normal cursor returns even if the
                // update check throws.
                try { Program.CheckForNewerTW3Version(true, 0); } finally { waitCursor.Dispose(); }
              }
              break;
            case "About":
              // The using block disposes the About dialog once it closes.
              using (About a = new About())
              { a.TopMost = true;
                a.ShowDialog();
              }
              break;
            case "NewItem":
              // The new item is created for the form in the active MDI tab, so it lands in
              // whichever list is showing.
              CreateNewItem(mdiManager.ActiveTab.Form);
              break;
            case "NewScheduleEvent":
              CreateScheduleEvent();
              break;
            case "ExportCurrentToExcel":
              // The dirty-forms check runs before exporting, so unsaved edits are raised with the
              // user before the grid is written out.
              if (DidUserCancel(e)) break;
              ExportCurrentToExcel();
              break;
            case "FileImportFromExcel":
              ImportFromExcel();
              break;
            case "ClearGridFilters":
              ClearGridFilters();
              break;
            case "ImportTapWatch2BAKFile":
              ImportTapWatch2File();
              break;
            case "GoToPropertyDetail":
              GoToPropertyDetail();
              break;
            case "Delete":
              DeleteItem();
              break;
            case "Cut":
              CutText();
              break;
            case "Copy":
              CopyText();
              break;
            case "Paste":
              PasteText();
              break;
            case "DeleteText":
              DeleteText();
              break;
            case "NewScheduleGroup":
              CreateNewScheduleGroup();
              break;
            case "ManageGroups":
              ManageGroups();
              break;
            case "CancelSynchronization":
              DataLoggerClient.CancelSynchronization(Properties.Resources.SyncCancelledText);
              break;
            case "ImportBackupFile":
              // Restore failures set a status message, are passed to Program.HandleError and are
              // shown in a message box. The finally block then closes the status form and removes
              // the temporary backup file.
              try 
              { RestoreFromBackup();
              }
              catch (Exception ex)
              { Context.SetStatusMessage(Properties.Resources.ErrorRestoreText);
                Program.HandleError(ex, false, true);
                MessageBox.Show(Properties.Resources.ErrorRestoreText);
              }
              finally 
              { Program.CloseStatusForm();
                // A null or empty TempBackupFilename means there is nothing to delete. A failed
                // delete is swallowed so that cleanup cannot hide the restore result.
                if (!String.IsNullOrEmpty(TempBackupFilename))
                { try { File.Delete(TempBackupFilename); }
                  catch { }
                }
              }
              break;
            case "ExportBackupFile":
              if (DidUserCancel(e)) break;
              // Backup exceptions get the same handling as restore: a status text, HandleError,
              // then a top-most message box.
              try { Backup(); }
              catch (Exception ex)
              { Context.SetStatusMessage(Properties.Resources.ErrorBackupText);
                Program.HandleError(ex, false, true);
                TopMostMessageBox.Show(Properties.Resources.ErrorBackupText);
              }
              break;
            case "FixTxIds":
              // This only runs when a property is active. The converter grid is filled from the
              // cache before the dialog shows, and both the converter and the cache context are
              // disposed after the dialog closes.
              if (!Context.ActivePropertyID.IsNullOrEmpty())
              { using (TxIdConverter txIdConverter = new TxIdConverter(false, Context.ActivePropertyID))
                { using (TapWatchDataContext cache = Context.GetCacheDataContext())
                  { txIdConverter.UpdateDataGridView(cache);
                    txIdConverter.ShowDialog();
                  }
                }
              }
              break;
            case "InstallationSummary":
              if (DidUserCancel(e)) break;
              // When a reports form already exists, BeginUpdate and EndUpdate wrap the activation
              // and tab selection so the tab control repaints once, on the InstallationSummary
              // tab. Otherwise the summary is created with a null reports form.
              if (Context.ReportsForm != null)
              { CreateInstallationSummary(Context.ReportsForm);
                  Context.ReportsForm.tabControl.BeginUpdate();
                  Context.ReportsForm.Activate();
                  Context.ReportsForm.tabControl.SelectedTab = Context.ReportsForm.tabControl.Tabs["InstallationSummary"];
                  Context.ReportsForm.tabControl.ActiveTab = Context.ReportsForm.tabControl.Tabs["InstallationSummary"];
                  Context.ReportsForm.tabControl.Focus();
                  Context.ReportsForm.tabControl.EndUpdate();
              }
              else CreateInstallationSummary(null);
              break;
            case "Exit":
              if (DidUserCancel(e)) break;
              // ToolbarExit is set before Application.Exit starts closing forms, so code that runs
              // during shutdown can see that the exit came from this tool.
              ToolbarExit = true;
              Application.Exit();
              break;
            case "RunAppointmentEventNext":
              RunAppointmentEventNext();
              break;
            case "SecurityCreateGlobalAdminKey":
              new CreateKeyGlobalAdmin().ShowDialog();
              break;
            case "SecurityCreateEvvimexAdminKey":
              new CreateKeyEvvimexAdmin().ShowDialog();
              break;
            case "SecurityCreateKey":
              new CreateKey().ShowDialog();
              break;
            case "SecurityRequestKey":
              new RequestKey().ShowDialog();
              break;
            case "SecurityImportNetworkKey":
              Import(true);
              break;
            case "SecurityImportKey":
              Import(false);
              break;
            case "SecurityBlankDataLogger":
              // ConnectNowForm is reused with the blank-logger caption, instructions and flag, and
              // with the takeover editor hidden and disabled. The sync state is tested both before
              // and after the modal dialog, since it can change while the dialog is open.
              if (!DataLoggerClient.IsSynchronizing)
              { ConnectNowForm blankDataLoggerForm = new ConnectNowForm();
                blankDataLoggerForm.Text = Properties.Resources.BlankDataLoggerCaption;
                blankDataLoggerForm.instructionsLabel.Text = Properties.Resources.BlankDataLoggerInstructionsText;
                blankDataLoggerForm.BlankDataLogger = true;
                blankDataLoggerForm.takeoverEditor.Hide();
                blankDataLoggerForm.takeoverEditor.Enabled = false;
                blankDataLoggerForm.takeoverEditor.Visible = false;

                // On OK, synchronizationWorker_DoWork is called directly on this thread rather
                // than through the worker. The dialog is passed as the DoWork argument, just as
                // RunWorkerAsync passes it above.
                if (blankDataLoggerForm.ShowDialog() == DialogResult.OK)
                { if (!DataLoggerClient.IsSynchronizing)
                    synchronizationWorker_DoWork(e, new DoWorkEventArgs(blankDataLoggerForm));
                  else TopMostMessageBox.Show(Properties.Resources.SyncInProgressText, Properties.Resources.SyncInProgressCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
              }
              else TopMostMessageBox.Show(Properties.Resources.SyncInProgressText, Properties.Resources.SyncInProgressCaption,
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
              break;
            case "SecurityCreateNetworkAdminKey":
              new CreateKeyNetworkAdmin().ShowDialog();
              break;
            case "SecurityCreateTakeoverKey":
              new CreateKeyTakeover().ShowDialog();
              break;
            case "Database Maintenance":
              // The maintenance dialog is given the context's SQL CE maintenance object to work
              // on.
              new DatabaseMaintenanceForm(Context.SqlCeMaintenance).ShowDialog();
              break;
            case "ViewMaintenanceLog":
              // A missing log file is first created holding the new-log message, so the viewer
              // process always has a file to open. The log path is passed to the viewer as its
              // argument.
              if (!File.Exists(Context.SqlCeMaintenance.MaintDbLogFullFilePath))
                File.AppendAllText(Context.SqlCeMaintenance.MaintDbLogFullFilePath, Properties.Resources.DbMaintNewLogMsg);
              Process.Start(Properties.Resources.DbMaintLogViewer, Context.SqlCeMaintenance.MaintDbLogFullFilePath);
              break;
            default: 
              // Only a state button from the Navigation option set that is now checked gets past
              // this test. Any other unknown key does nothing.
              if ((e.Tool is StateButtonTool && 
                  ((StateButtonTool)e.Tool).OptionSetKey == "Navigation") && ((StateButtonTool)e.Tool).Checked)
              { if (DidUserCancel(e)) break; 
                using (WaitCursor waitCursor = new WaitCursor())
                { mdiManager.BeginUpdate(); Program.SuspendDataSourceInitialization();
                  Context.InitializingSiteForms = true;
                  // Form.MdiChildren returns an array, so closing forms inside the loop does not
                  // disturb the iteration.
                  foreach (var f in MdiChildren) { f.Close(); }
                  Program.ResumeDataSourceInitialization(); Context.InitializingSiteForms = false;
                  // The first update bracket ends and a repaint is posted. A new BeginUpdate then
                  // opens the bracket that the EndUpdate at the end of this block closes for every
                  // branch.
                  mdiManager.EndUpdate(); this.BeginInvokeIfRequired(() => Refresh()); mdiManager.BeginUpdate();
                  if (e.Tool.Key == "GoProperties")
                  { Program.SuspendDataSourceInitialization(); Context.InitializingSiteForms = true;
                    // The new property list replaces the PropertyListForm field, so later code
                    // refers to this instance.
                    PropertyListForm = new PropertyListForm(this);
                    PropertyListForm.Show(); PropertyListForm.Select();
                    Program.ResumeDataSourceInitialization(); Context.InitializingSiteForms = false;
                  }
                  else if (e.Tool.Key == "GoScheduler")
                  { Program.SuspendDataSourceInitialization(); Context.InitializingSiteForms = true;
                    // Loggers are disconnected only when the scheduler is not already running.
                    // While InScheduler is true, the month view and the settings form are created
                    // disabled.
                    if (!InScheduler) ManualConnectivityManager.DisconnectAll();
                    scheduleForm = new ScheduleForm();
                    scheduleForm.monthViewSingle.Enabled = !InScheduler;
                    scheduleForm.MdiParent = this;
                    scheduleForm.Show();

                    var s = new SchedulerToDoForm();
                    s.MdiParent = this; s.Show();

                    var s2 = new SchedulerEventHistoryForm();
                    s2.MdiParent = this; s2.Show();

                    var s3 = new SchedulerGroupingForm();
                    s3.MdiParent = this; s3.Show();

                    scheduleSettingsForm = new ScheduleSettingsForm();
                    scheduleSettingsForm.Enabled = !InScheduler;
                    scheduleSettingsForm.MdiParent = this;
                    scheduleSettingsForm.Show();

                    Program.ResumeDataSourceInitialization(); Context.InitializingSiteForms = false;
                    // While the scheduler runs, focus goes to the to-do form; otherwise it goes to
                    // the schedule form.
                    if (InScheduler) s.Select(); else scheduleForm.Select();
                  }
                  else if (e.Tool.Key == "GoRolesAndAccess")
                  { // the initial load of the forms effect permissions so suspend the data sources until after they're loaded
                    // The role is read once and reused. Only users at NetworkAdministrator or
                    // above get suspended initialization and the history form, and lower roles see
                    // only the key form.
                    bool isAtLeastNetworkAdministrator = SecurityClient.IsGreaterThanOrEquals(Role.NetworkAdministrator);
                    if (isAtLeastNetworkAdministrator)
                    { Program.SuspendDataSourceInitialization(); Context.InitializingSiteForms = true;
                    }
                    ManualConnectivityManager.DisconnectAll();
                    AccessKeyForm akf = new AccessKeyForm();
                    akf.MdiParent = this; akf.Show();
                    if (isAtLeastNetworkAdministrator)
                    { AccessKeyHistoryForm akHF = new AccessKeyHistoryForm(); akHF.MdiParent = this;
                      akHF.Show();
                    }
                    if (isAtLeastNetworkAdministrator)
                    { Program.ResumeDataSourceInitialization(); Context.LoadingRolesAndAccessForms = true;
                      akf.Select(); Context.InitializingSiteForms = false; Context.LoadingRolesAndAccessForms = false;
                    }
                  }
                  mdiManager.EndUpdate();
                }
              }
              break;
          }
        }

        /// <summary>
        /// Checks if the scheduler emailing process is running properly and cancels it. 
        /// If the scheduler IS NOT running does nothing.
        /// </summary>
        public void CheckCancelScheduler()
        {
            // This is the same live-scheduler test that the Disconnect case uses to choose this
            // method, so calling it otherwise does nothing.
            if (InScheduler && schedulerThread != null && schedulerThread.IsAlive)
            {
                Context.MainForm.ConfigureTool("Disconnect", true, false);
                // The running sync is cancelled with the scheduler-specific message before the
                // scheduler itself is cancelled.
                DataLoggerClient.CancelSynchronization(Properties.Resources.SchedulerSyncCancelledByUserText);
                CancelScheduler();
                // The thread is aborted only when no sync is still running after both
                // cancellations.
                if (!DataLoggerClient.IsSynchronizing)
                    schedulerThread.Abort();
            }
        }

        /// <summary>
        /// Returns what RaiseCheckDirtyFormsEvent reports: true when the user chose to stay with
        /// unsaved changes. For example, a user on Properties with unsaved edits clicks the
        /// Scheduler button and cancels. The Properties button is then checked again, Canceling
        /// becomes true, and the click that follows is swallowed by ToolClick.
        /// </summary>
        private bool DidUserCancel(ToolClickEventArgs e)
        {   Utility.TraceInformation("Main.Entering UserOperationCancelled() for : " + e.Tool.Key + " Last tool key: " + LastActiveToolKey + " Cancelling: " + Canceling);
            bool didUserCancel = RaiseCheckDirtyFormsEvent();
            if (didUserCancel)
            { Utility.TraceInformation("Main.Entering UserOperationCancelled() cancelled by User.");
              try 
              { if (ToolbarsManager.Tools[e.Tool.Key] is StateButtonTool) //Reset the active tool if cancelled
                { Canceling = true;
                  // LastActiveToolKey names the state button last accepted by this method. Any
                  // exception from this lookup, the cast or the re-check lands in the catch, which
                  // clears Canceling.
                  StateButtonTool lastActiveTool = (StateButtonTool)ToolbarsManager.Tools[LastActiveToolKey];
                  Utility.TraceInformation("Main.Entering UserOperationCancelled() Button: " + e.Tool.Key + " is a StateButtonTool. Turn on cancelling. Previous button: " + LastActiveToolKey + " Activating previous tool: " + lastActiveTool.Key);
                  lastActiveTool.Checked = true;
                }
                else
                { Utility.TraceInformation("Button: " + e.Tool.Key + " is NOT StateButtonTool. Turn off cancelling. Previous button: " + LastActiveToolKey);
                  // Non-state buttons have no previous selection to restore, so no click needs
                  // swallowing.
                  Canceling = false;
                }
              }
              catch(Exception ex) 
              { Canceling = false;
                Utility.TraceInformation("Main.Entering UserOperationCancelled() Exception while cancelling: " + ex);
              }
            }//end if cancelled by user
            else if (ToolbarsManager.Tools[e.Tool.Key] is StateButtonTool) //If we're not cancelling then we need to remember which tool as pressed
            { Utility.TraceInformation("Main.Entering UserOperationCancelled() Replacing previous active tool key: " + LastActiveToolKey + " with: " + e.Tool.Key);
                // The key is remembered only when the click goes ahead, so a later cancel can
                // restore this button.
                LastActiveToolKey = e.Tool.Key;
            }
            return didUserCancel;
        }

        /// <summary>
        /// Loads the ImportKeyForm.
        /// </summary>
        /// <param name="importNetworkOnly">Sets the check on IsNetworkOnly. Sends the user to the networkkey file system.</param>
        private void Import(bool importNetworkOnly)
        {
            // The import dialog is modal, so the role check below sees the role as it is after the
            // key import.
            new ImportKey(importNetworkOnly).ShowDialog();
            // After a key import, an EVVIMEX Administrator or higher who is on Roles and Access with
            // only the access key form open gets the history form added. Focus then goes back to
            // the first child.
            if (SecurityClient.IsGreaterThanOrEquals(Role.EvvimexAdministrator))
            {
                if (((StateButtonTool)ToolbarsManager.Tools["GoRolesAndAccess"]).Checked
                    && MdiChildren.Length == 1)
                {
                    new AccessKeyHistoryForm() { MdiParent = this }.Show();
                    MdiChildren[0].Focus();
                }
            }
        }

        /// <summary>
        /// True when the Properties navigation button is checked and the active form is not the
        /// property list. A null Form.ActiveForm, as when the application is not in front, also
        /// yields true.
        /// </summary>
        private static bool userInPropertyDetail
        { get
          { if (((StateButtonTool)Context.MainForm.ToolbarsManager.Tools["GoProperties"]).Checked
              && !(Form.ActiveForm is PropertyListForm))
            { return true;
            }
            else return false;
          }
        }
        
        /// <summary>
        /// Set only when the warning box is shown. If the settings file suppresses the warning, the
        /// check runs again on every paint.
        /// </summary>
        private bool outOfDateWarningShown;

        /// <summary>
        /// checks if system is running with out of date databases.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The check is posted onto the UI thread and runs on every paint until the warning
            // has been shown once. It does nothing until Context.ExcludingFolders has been set.
            this.BeginInvokeIfRequired(() =>
            {
                if (Context.ExcludingFolders == null || outOfDateWarningShown) return;
                  { string tapWatch3RootDirectory = null;
                    var path = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                    // This assumes the application base ends in "\bin\", with or without the
                    // trailing separator. For example, "C:\App\bin\" gives the root "C:\App".
                    // When there is no match, the root stays null.
                    var trimmedPath = path.TrimEnd('\\');
                    if (trimmedPath.ToUpper().EndsWith(@"\BIN".ToUpper()))
                    { tapWatch3RootDirectory = trimmedPath.Substring(0, trimmedPath.Length - 4);
                    }
                    // The root found above is passed on, even when it is null because the base
                    // path did not end in bin.
                    DateTime lastDatabaseUpdate = DataEntityResources.GetLastDatabaseUpdate(tapWatch3RootDirectory);
                    using (TapWatchDataContext cache = Context.GetCacheDataContext())
                    {
                        var siteInfos = cache.SiteInformations;
                        // Checking the count first avoids taking Max over an empty table.
                        if (siteInfos.Count() > 0)
                        {
                            try
                            {
                                DateTime? newestInsert = siteInfos.Select(s => s.LastDbInsert).Max();
                                DateTime? newestUpdate = siteInfos.Select(s => s.LastDbUpdate).Max();
                                // The newest insert is used when there is no update or it is later
                                // than the newest update; otherwise the newest update is used. For
                                // example, an insert on day 5 and an update on day 3 give day 5.
                                // If both are null, .Value throws, and the empty catch ends the
                                // check.
                                DateTime lastDatabaseEntry = (newestUpdate == null || newestInsert > newestUpdate ? newestInsert : newestUpdate).Value;
                                // Only calendar dates are compared, so entries made on the same
                                // day as the last update do not trigger the warning.
                                if (lastDatabaseUpdate.Date > lastDatabaseEntry.Date)
                                {
                                    // A missing settings file is created from the .def copy. The
                                    // warning shows when the file is empty or holds exactly one
                                    // line equal to true, ignoring case. Any other content
                                    // suppresses it, and file errors fall into the empty catch.
                                    if (!File.Exists(Context.InstallDirectory + @"ShowOutOfDateWarning.txt")) File.Copy(Context.InstallDirectory + @"ShowOutOfDateWarning.def", Context.InstallDirectory + @"ShowOutOfDateWarning.txt");
                                    var lines = File.ReadAllLines(Context.InstallDirectory + @"ShowOutOfDateWarning.txt");
                                    if (lines.Length == 0 || (lines.Length == 1 && lines[0].ToLower() == "true"))
                                    {
                                        // The flag is set before the modal box opens, so checks
                                        // posted by repaints while it is open return at once
                                        // instead of showing a second box.
                                        outOfDateWarningShown = true;
                                        TopMostMessageBox.Show("Database is out of date.  No data has been logged from sites since " + lastDatabaseUpdate.ToShortDateString() + ".  "
                                            + "Please visit the ReadMe.txt file for more information on how to solve typical issues.",
                                            "TapWatch3 is out-of-date.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                  }
                });
        }

        /// <summary>
        /// IsClosing is set to true each time the form raises Leave.
        /// </summary>
        private void Main_Leave(object sender, EventArgs e)
        {
            IsClosing = true;
        }



        #endregion TAPWATCH MAIN EVENTS

        #endregion EVENTS

        #region PREDEFINED CODE

        /// <summary>
        /// The designer's component container is disposed only on the disposing path and only if it
        /// was created. Base disposal always runs afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion PREDEFINED CODE

        #endregion METHODS

    }
}
