/*
 * Runs the automated scheduler: it repeatedly takes the next pending appointment event from one
 * cached data context, marks it active, syncs the property's data logger and exports out files,
 * then records the outcome in an appointment event log. The loop ends when no pending event
 * remains or the scheduler is cancelled. Only events whose appointment EventType is OutFileExport
 * reach the ConnectTo attempt loop, and a Failed result is retried up to a configured count.
 * AppointmentEventToRun, SchedulerStatus, IsCancelScheduler, InScheduler and
 * connectivityControlMessageAlreadyDisplayed are form state shared with the rest of Main. After
 * the loop comes cleanup: cancelled events are marked, the device is disconnected, data is purged,
 * optional database maintenance runs and the toolbar and schedule views are restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinListView;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Connectivity;
using Infragistics.Win.UltraWinGrid;
using System.Threading;
using Zenvatec.OutFileExport;
using System.Drawing.Imaging;
using Zenvatec.Scheduling;
using Zenvatec.TapWatch.Databases;
using System.ServiceModel;
using Resources = Zenvatec.Properties.Resources;

namespace Zenvatec
{
    public partial class Main : Form
    {
        /// <summary>
        /// UI changes in this method go through BeginInvokeIfRequired, so they are marshalled when
        /// the method runs off the UI thread, while the data work runs inline.
        /// </summary>
        void schedulerWorker_DoWork()
        {
            // Becomes true only once an event has passed the pre-sync checks; it gates the
            // disconnect, the "Scheduler complete" message, the purge and maintenance, and the UI
            // restore at the end.
            var eventStarted = false;
            // Both cancel flags are cleared first, so a cancellation left over from an earlier run
            // does not stop this one before it starts.
            DataLoggerClient.ClearCancelSynchronization();
            ClearIsCancelScheduler();
            // This one context serves every event in the loop and is also published as the active
            // property context; the using block disposes it, so the later purge opens its own
            // context.
            TapWatchDataContext cdc = Context.GetCacheDataContext();
            using (cdc)
            {
                try
                {
                    bool keepRunning = true;
                    do
                    {
                        // Runs at the top of every pass, before the pending-event query reads
                        // cdc.AppointmentEvents.
                        GetEventsToProcess(cdc);

                        // Picks the lowest SortOrder and breaks ties by earliest Start: with
                        // pending events (SortOrder 1, 08:00), (1, 09:00) and (0, 10:00), the
                        // 10:00 event runs first.
                        AppointmentEventToRun = cdc.AppointmentEvents.Where(ae => ae.Status == AppointmentStatusType.Pending.ToString())
                            .OrderBy(ae => ae.SortOrder).ThenBy(ae => ae.Start).FirstOrDefault();

                        // Nothing pending ends the loop normally, and the next scheduler group is
                        // flagged as a first run.
                        if (AppointmentEventToRun == null)
                        {
                            keepRunning = false;
                            isFirstTimeForThisSchedulerGroup = true;
                        }
                        else
                        {
                            #region pre-sync checks

                            // Clears error text from an earlier run of this event before new
                            // messages are logged to it.
                            AppointmentEventToRun.Error = string.Empty;

                            // check if this is a manual connection and if the schedule is disabled
                            // and ask if the schedule should be enabled and process it or disconnect
                            // the manual connection so the schedule can take control
                            if (userInPropertyDetail && DataLoggerClient.IsConnectedRDL &&
                                (DataLoggerClient.HowConnected == Connection.Serial ||
                                DataLoggerClient.HowConnected == Connection.Modem))
                            {
                                // The user has already declined once, so return quietly instead of
                                // asking again; the flag stays set until an event gets past this
                                // check.
                                if (connectivityControlMessageAlreadyDisplayed)
                                {
                                    InScheduler = false;
                                    // An early return leaves eventStarted false, so the cleanup
                                    // blocks that disconnect, purge and restore the toolbar are
                                    // skipped.
                                    return;
                                }

                                // The dialog is modal and holds this method until the user
                                // answers.
                                DialogResult dr = TopMostMessageBox.Show("The automated scheduler is programmed to run at this time, but the application is already manually connected. Is it OK to give connectivity control to the scheduler?" +
                                    Environment.NewLine + Environment.NewLine + "(If 'No', scheduler will take control shortly after you manually disconnect.)",
                                    "Scheduler Needs Connectivity Control",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Asterisk);

                                if (dr == DialogResult.Yes)
                                {
                                    // disconnect from manual connection and let the schedule take control
                                    ManualConnectivityManager.DisconnectAll();
                                }
                                else
                                {
                                    // Remembers the refusal so later passes return without another
                                    // prompt while the manual connection stays up.
                                    connectivityControlMessageAlreadyDisplayed = true;
                                    InScheduler = false;
                                    return;
                                }
                            }

                            #endregion



                            // From here on the end-of-run cleanup applies to this invocation.
                            eventStarted = true;
                            // While events run, the Disconnect tool shows the cancel-scheduler
                            // caption; it is set back to the disconnect text at the end.
                            this.BeginInvokeIfRequired(() => ToolbarsManager.Tools["Disconnect"].SharedProps.Caption = Resources.CancelSchedulerText);
                            // The same two tools are configured again at the end with true as the
                            // last argument.
                            Context.MainForm.ConfigureTool("GoProperties", true, false);
                            Context.MainForm.ConfigureTool("GoRolesAndAccess", true, false);

                            // The schedule views are disabled so they cannot be edited mid-run;
                            // they are re-enabled when an event started or the run was cancelled.
                            if (scheduleForm != null && scheduleForm.monthViewSingle != null)
                                Context.MainForm.BeginInvokeIfRequired(() => scheduleForm.monthViewSingle.Enabled = false);



                            if (scheduleSettingsForm != null)
                                scheduleSettingsForm.BeginInvokeIfRequired(() => scheduleSettingsForm.Enabled = false);

                            #region prepare for this sync to run

                            // Reset here so that a later conflict with a manual connection prompts
                            // the user again.
                            connectivityControlMessageAlreadyDisplayed = false;

                            // May be null; the retry count and sync period below then fall back to
                            // application settings.
                            SystemSettings sysSettings = cdc.SystemSettings.FirstOrDefault();

                            // When this equals the None code, no export is done and a note is
                            // appended to the status message instead.
                            int outFileTypeCode = GetOutFileFormatCodeFromSystemSettings(cdc);

                            #endregion



                            // The property and this context are published through Context before
                            // the sync.
                            Property property = cdc.Properties.Where(p => p.ID == AppointmentEventToRun.PropertyID).FirstOrDefault();

                            Context.ActiveProperty = property;
                            Context.ActivePropertyDataContext = cdc;


                            // Set here as well as at the attempt start, so the error path that
                            // writes ActualStart always has a value even if a failure comes before
                            // the attempts.
                            DateTime syncStart = DateTime.UtcNow;
                            try
                            {
                                try
                                {
                                    Utility.TraceInformation("Schedule Start : " + property.Name);
                                    // The event is marked Active and saved before connecting, so
                                    // the grids refreshed next show it running.
                                    AppointmentEventToRun.ActualStart = DateTime.UtcNow;
                                    AppointmentEventToRun.Status = AppointmentStatusType.Active.ToString();
                                    cdc.SubmitChanges();
                                    cdc.Connection.Close();
                                    RefreshSchedulerGrids(cdc);

                                    // dataLoggerStatus starts as a fresh object, so an event of
                                    // another type, which skips the attempt loop, still reaches
                                    // the message check with an empty status.
                                    int attemptCount = 0;
                                    int maxAttemptCount = 0;
                                    int periodsToSync = 0;
                                    DataLoggerStatus dataLoggerStatus = new DataLoggerStatus();

                                    #region Sync Attempts

                                    // Taken after the database write, so the ActualStart saved at
                                    // the end reflects when the attempts began, not when the event
                                    // was marked Active.
                                    syncStart = DateTime.UtcNow;

                                    bool stillExecutingRetries = true;

                                    if (AppointmentEventToRun.Appointment.EventType == "OutFileExport")
                                    {
                                        // Trace with SchedulerRetries 3 and every attempt Failed:
                                        // attemptCount goes 1, 2, 3, and at 3 >= 3 the loop stops.
                                        // With 0, one attempt still runs, since the count is
                                        // checked only after it.
                                        maxAttemptCount = (sysSettings != null && sysSettings.SchedulerRetries.HasValue) ? sysSettings.SchedulerRetries.Value : Properties.Settings.Default.SchedulerConnectionRetries;
                                        // Used as a number of days in the recent-read window and
                                        // as the cap on how many reads are exported.
                                        periodsToSync = (sysSettings != null && sysSettings.PeriodsToSync.HasValue) ? sysSettings.PeriodsToSync.Value : Properties.Settings.Default.DefaultPeriodsToSync;

                                        // Cancellation is checked only between attempts; it does
                                        // not stop an attempt already running.
                                        while (stillExecutingRetries && !IsCancelScheduler)
                                        {
                                            attemptCount++;

                                            Utility.TraceInformation("Schedule Attempt: " + attemptCount);

                                            // Each attempt starts disconnected and with a cleared
                                            // cancel flag.
                                            ManualConnectivityManager.DisconnectAll();
                                            DataLoggerClient.ClearCancelSynchronization();

                                            // Reset before each attempt; the export and retry
                                            // decisions after ConnectTo read it.
                                            SchedulerStatus = AppointmentStatusType.Active;

                                            // This is the actual sync call.
                                            dataLoggerStatus = ConnectTo(
                                                                    property, cdc,
                                                                    periodsToSync
                                                                );

                                            // The appended text is later written to the event's
                                            // error log with the rest of the status message.
                                            if (outFileTypeCode == OutFileValueType.None.Code)
                                                dataLoggerStatus.Message += Resources.OutFileTypeNone;
                                            else if (SchedulerStatus != AppointmentStatusType.Failed && SchedulerStatus != AppointmentStatusType.SecurityFailed)
                                            {
                                                Context.SetStatusMessage(string.Format(Resources.CreatingOutFilesForText, property.Name));

                                                // Recent reads for this property: with periodsToSync
                                                // 7, only periods later than now minus 7 days count,
                                                // one per sequence number.
                                                var readsTaken = cdc.TransmitterPeriodicStates
                                                    .Where(read =>
                                                        read.PropertyID == property.ID &&
                                                        read.Period > DateTime.UtcNow - new TimeSpan(periodsToSync, 0, 0, 0))
                                                    .Select(read => new { read.Period, read.SequenceNumber })
                                                    .DistinctBy(read => read.SequenceNumber)
                                                    .ToList();

                                                // next add the necessary read information 
                                                var readDetails = new List<OutFileExportSettings.ReadDetail>();
                                                // These details only decide whether an export
                                                // happens; the list that is exported is built
                                                // separately below.
                                                foreach (var read in readsTaken)
                                                {
                                                    // Reads without a sequence number are skipped.
                                                    if (!read.SequenceNumber.HasValue) continue;

                                                    readDetails.Add(new OutFileExportSettings.ReadDetail
                                                    {
                                                        ReadDate = Property.ConvertToRdlTime(property, read.Period),
                                                        SequenceNumber = read.SequenceNumber
                                                    });
                                                }

                                                if (readDetails.Count() > 0)
                                                {
                                                    // Draws on all of this property's reads, of any age:
                                                    // ordered by sequence number descending, the first
                                                    // read of each number is kept, and at most
                                                    // periodsToSync details are returned.
                                                    var readDetailsToInclude = cdc.TransmitterPeriodicStates
                                                        .Where(r => r.PropertyID == property.ID)
                                                        .OrderByDescending(r => r.SequenceNumber)
                                                        .GroupBy(r => r.SequenceNumber)
                                                        .Select(r => r.First())
                                                        .Select(r => new OutFileExportSettings.ReadDetail
                                                        {
                                                            ReadDate = Property.ConvertToRdlTime(property, r.Period),
                                                            SequenceNumber = r.SequenceNumber
                                                        })
                                                        .Take(periodsToSync)
                                                        .ToList();

                                                    if (readDetailsToInclude.Count() > 0)
                                                    {
                                                        // An export failure is reported but leaves
                                                        // SchedulerStatus as it is, so it neither triggers a
                                                        // retry nor fails the event.
                                                        try
                                                        {
                                                            ExportOutFiles(cdc, property, readDetailsToInclude, AppointmentEventToRun, dataLoggerStatus);
                                                        }

                                                        catch (Exception ex)
                                                        {
                                                            // Don't just silently go on to the next
                                                            // Device. Report this something is wrong
                                                            // with the out file export.
                                                            Program.HandleError(ex, false);
                                                        }
                                                    }
                                                }
                                            }

                                            // only retry for Failed status. If
                                            // security failed we are done.
                                            if (SchedulerStatus == AppointmentStatusType.Failed)
                                            {
                                                // A Failed attempt is retried only while
                                                // attemptCount is below maxAttemptCount.
                                                if (attemptCount >= maxAttemptCount)
                                                {
                                                    stillExecutingRetries = false;
                                                }
                                            }
                                            else
                                                stillExecutingRetries = false;
                                        }
                                    }

                                    #endregion



                                    // Status comes from SchedulerStatus as the last attempt left
                                    // it.
                                    AppointmentEventToRun.End = DateTime.UtcNow;
                                    AppointmentEventToRun.Status = SchedulerStatus.ToString().SplitCamelCase();

                                    if (dataLoggerStatus != null && !string.IsNullOrEmpty(dataLoggerStatus.Message))
                                        LogToAppointmentEventError(dataLoggerStatus.Message);

                                    // Replaces the ActualStart written when the event was marked
                                    // Active with the attempt start time.
                                    AppointmentEventToRun.ActualStart = syncStart;

                                    #region record the results

                                    // The log entry is built from the finished event and saved
                                    // with the event's own changes in a single SubmitChanges.
                                    AppointmentEventLog appointmentEventLog = GetAppointmentEventLog(AppointmentEventToRun);
                                    cdc.AppointmentEventLogs.InsertOnSubmit(appointmentEventLog);
                                    cdc.SubmitChanges();

                                    #endregion
                                }
                                catch (ThreadAbortException)
                                {
                                    // this is a cancel, no need to inform the user.
                                    throw;
                                }
                                catch (System.Data.Linq.ChangeConflictException cce)
                                {
                                    Program.HandleError(cce, false);
                                    // In a do-while, continue jumps to the loop condition: the
                                    // finally below still runs, but the connection close and grid
                                    // refresh after this try are skipped, and the next pass
                                    // queries again.
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    // After reporting, the result is recorded the same way as on
                                    // the normal path, with the exception message logged to the
                                    // event.
                                    Program.HandleError(ex, false);

                                    try
                                    {
                                        // record the results
                                        AppointmentEventToRun.End = DateTime.UtcNow;
                                        AppointmentEventToRun.Status = SchedulerStatus.ToString().SplitCamelCase();

                                        if (!string.IsNullOrEmpty(ex.Message))
                                            LogToAppointmentEventError(ex.Message);

                                        AppointmentEventToRun.ActualStart = syncStart;
                                        AppointmentEventLog appointmentEventLog = GetAppointmentEventLog(AppointmentEventToRun);
                                        cdc.AppointmentEventLogs.InsertOnSubmit(appointmentEventLog);
                                        cdc.SubmitChanges();
                                    }
                                    catch (Exception exx) // don't let an error here cycle through
                                    {
                                        Program.HandleError(exx, false);
                                    }
                                }
                            }
                            finally
                            {
                                // Resets on every path, so the next event starts from Pending.
                                SchedulerStatus = AppointmentStatusType.Pending;

                                Utility.TraceInformation("Schedule Finish : " + property.Name);
                            }

                            // Grids are refreshed after each event, not only at the end.
                            cdc.Connection.Close();
                            RefreshSchedulerGrids(cdc);
                        }
                    } while (keepRunning && !IsCancelScheduler);
                }
                catch (ThreadAbortException)
                {
                }
                catch (Exception ex)
                {
                    // Any other error is reported and ends the loop; the finally below still runs.
                    Program.HandleError(ex, false);
                }
                finally
                {
                    // Closes any message box thread still showing so it does not outlive the run.
                    if (MessageBoxThread != null &&
                        MessageBoxThread.IsAlive)
                        MessageBoxThread.Abort();

                    // make sure we don't have any active or pending events
                    // after being cancelled
                    if (IsCancelScheduler)
                    {
                        // On cancel, the current event and every Active or Pending event in the
                        // context are marked Cancelled and saved, so none is picked up as pending
                        // later.
                        if (AppointmentEventToRun != null)
                            AppointmentEventToRun.Status = AppointmentStatusType.Cancelled.ToString();

                        foreach (var appointmentEvent in cdc.AppointmentEvents)
                        {
                            if (appointmentEvent.Status == AppointmentStatusType.Active.ToString() ||
                                appointmentEvent.Status == AppointmentStatusType.Pending.ToString())
                                appointmentEvent.Status = AppointmentStatusType.Cancelled.ToString();
                        }

                        cdc.SubmitChanges();
                        // Passes the user-cancel text to the logger client's cancel call.
                        DataLoggerClient.CancelSynchronization(Resources.SchedulerSyncCancelledByUserText);
                    }

                    // A run that returned early, before any event started, never connected for the
                    // scheduler, so nothing is disconnected here.
                    if (eventStarted)
                    {
                        if (!IsCancelScheduler)
                            Context.SetStatusMessage("Scheduler complete");

                        // disconnect from device
                        ManualConnectivityManager.DisconnectAll(true);

                        // The grids are refreshed once more so they show the cancelled or final
                        // statuses.
                        RefreshSchedulerGrids(cdc);
                    }
                }
                // The connection is closed before the using block disposes the context.
                cdc.Connection.Close();
            }
            // Purge and maintenance run only after at least one event started and the run was not
            // cancelled.
            if (!IsCancelScheduler && eventStarted)
            {
                // A fresh context is needed because cdc was disposed when its using block ended.
                TapWatchDataContext retentionCdc = Context.GetCacheDataContext();
                using (retentionCdc)
                {
                    TapWatch.Databases.Update.PurgeDataAllProperties(retentionCdc, Properties.Settings.Default.PropertyLastPurgeCheckDays, Context.SqlCeMaintenance.StatusSink, Context.SqlCeMaintenance);
                    retentionCdc.Connection.Close();
                }

                // Maintenance runs when either automatic setting is on, and both flags are passed
                // so only the enabled steps are requested.
                if (Properties.Settings.Default.RunDbCompactAuto || Properties.Settings.Default.RunDbRepairAuto)
                {
                    SqlCeMaintenanceStatus status = new SqlCeMaintenanceStatus(Context.SqlCeMaintenance);
                    RunDatabaseMaintenance(Properties.Settings.Default.RunDbCompactAuto,
                                           Properties.Settings.Default.RunDbRepairAuto);
                }

                // Runs whenever the purge block runs, even when compact and repair are both off.
                Context.SqlCeMaintenance.AgeDbMaintLog();
            }

            // The UI is also restored on a cancel that came before any event started; the early
            // returns that leave both false skip this.
            if (eventStarted || IsCancelScheduler)
            {
                if (scheduleForm != null && scheduleForm.monthViewSingle != null)
                    Context.MainForm.BeginInvokeIfRequired(() => scheduleForm.monthViewSingle.Enabled = true);

                if (scheduleSettingsForm != null)
                    scheduleSettingsForm.BeginInvokeIfRequired(() => scheduleSettingsForm.Enabled = true);

                Context.MainForm.ConfigureTool("GoProperties", true, true);
                Context.MainForm.ConfigureTool("GoRolesAndAccess", true, true);

                // Runs after the tools are re-enabled and before the Disconnect caption is put
                // back.
                CheckIfSchedulerDisabled();

                this.BeginInvokeIfRequired(() => ToolbarsManager.Tools["Disconnect"].SharedProps.Caption = Resources.DisconnectText);
                Context.MainForm.ConfigureTool("Disconnect", true, true);
            }

            // Cleared at the end of a normal finish; the early returns clear it themselves before
            // returning.
            InScheduler = false;
        }


    }
}
