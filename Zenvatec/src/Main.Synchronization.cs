/*
 * Runs data logger syncs and reports their progress. A manual sync runs in
 * synchronizationWorker_DoWork, which connects through DataLoggerClient and then either blanks the
 * logger or synchronizes into a cache data context. synchronizationWorker_RunWorkerCompleted then
 * reports the outcome on the form and has open child windows fetch their data again. The scheduler
 * instead calls ConnectTo, which turns interactive mode off and records the outcome in
 * SchedulerStatus. The connection and DataLoggerClient event handlers update the status bar and
 * connectivity buttons, and they route errors by InScheduler and
 * DataLoggerClient.IsInteractiveMode.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Zenvatec.DataLogger.EzIpClient;
using Zenvatec.Forms;
using Zenvatec.Scheduling;
using Zenvatec.Security;
using Zenvatec.TapWatch.Connectivity;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.LoggerWare.PgDatabase;
using DatabaseResources = Zenvatec.TapWatch.Databases.Properties.Resources;
using Exception = System.Exception;
using Property = Zenvatec.TapWatch.Databases.DataEntities.Property;
using Resources = Zenvatec.Properties.Resources;

namespace Zenvatec
{
    /// <summary>
    /// The Main window's syncs with a data logger: by hand on the sync worker, from the scheduler
    /// (ConnectTo), and the status bar and message boxes that tell their progress.
    /// </summary>
    public partial class Main : Form
    {
        /// <summary>Set while the running sync is of a property of the list (not one not in the list).</summary>
        private bool IsSynchronizingWithExistingProperty { get; set; }

        /// <summary>What the scheduler's current sync came to; ConnectTo sets it.</summary>
        private AppointmentStatusType SchedulerStatus { get; set; }

        /// <summary>
        /// Runs on the sync worker (or, to blank a data logger, on the caller's thread): a sync of
        /// the active property when no argument is given; with a ConnectNowForm, a sync of the
        /// property that the data logger holds, or the blanking of the data logger.
        /// </summary>
        private void synchronizationWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // With no ConnectNowForm the active property is synced. With one, property stays null
            // and the logger's own property is used. The method comes from the form, or else from
            // the last connection method, or else the auto setting.
            ConnectNowForm connectNowForm = e.Argument as ConnectNowForm;
            Property property = connectNowForm == null ? Context.ActiveProperty : null;
            string method = connectNowForm != null ? connectNowForm.ConnectionMethod : DataLoggerClient.GetRdlConnectionMethod() ?? DatabaseResources.AutoText;
            // mdiManager_TabSelecting reads this flag while a modem link is up to decide whether
            // opening the property list disconnects.
            IsSynchronizingWithExistingProperty = property != null;
            // Interactive mode lets DataLoggerClient_ErrorOccurred show a message box and lets
            // mdiManager_TabSelecting block detail tabs during the sync. Clearing the cancel
            // request keeps an earlier cancel from stopping this run.
            DataLoggerClient.IsInteractiveMode = true;
            DataLoggerClient.ClearCancelSynchronization();
            ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();

            Context.SetConnectionMessage(Resources.ConnectionStatusConnecting);
            Context.SetStatusMessage(Resources.ConnectingToDataLoggerText);
            // Blanking returns before e.Result is set, so the completion handler gets a null
            // status and only refreshes the buttons.
            if (connectNowForm != null && connectNowForm.BlankDataLogger)
            {
                BlankDataLogger(method);
                return;
            }
            // Exceptions thrown here or below reach synchronizationWorker_RunWorkerCompleted as
            // e.Error.
            DataLoggerClient.Connect(method, property);

            using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
            {
                // First throws if the active property is missing from the cache, so local is null
                // only when no property was passed in.
                Property local = property == null ? null : dataContext.Properties.First(p => p.ID == property.ID);
                // For a takeover key, the key's first property must exist in
                // PgTables.TapWatchProperties, or the sync fails with the mismatch message.
                if (local == null && connectNowForm != null && connectNowForm.TakeoverKey != null)
                {
                    Guid takeoverPropertyID = connectNowForm.TakeoverKey.Properties[0].ID;
                    if (!PgTables.TapWatchProperties.Rows.Any(p => p.ID == takeoverPropertyID))
                        throw new InvalidOperationException(Resources.NonMatchingPropertyText);
                }
                // PeriodsToSync is null when the logger's own property is synced. The callback
                // copies each progress message to the status bar.
                e.Result = DataLoggerClient.Synchronize(dataContext, local, local == null ? null : local.PeriodsToSync, s => Context.SetStatusMessage(s.StatusMessage));
            }
        }

        /// <summary>Blanks the data logger reached by the method, and tells what came of it.</summary>
        private void BlankDataLogger(string method)
        {
            string result;
            try
            {
                DataLoggerClient.Connect(method, null);
                // The boolean returned by BlankDataLogger chooses between the blanked text and the
                // already-blank text.
                result = DataLoggerClient.BlankDataLogger() ? Resources.DataLoggerBlankedText : Resources.DataLoggerAlreadyBlankText;
            }
            catch (Exception ex)
            {
                // Failures from both the connect and the blank are caught and reported in the same
                // message box, with the exception text added.
                result = Resources.DataLoggerNotBlankedText + ": " + ex.Message;
            }
            // Runs whatever the outcome, so the link never stays open after a blank.
            ManualConnectivityManager.DisconnectAll(true);
            Context.SetStatusMessage(result);
            TopMostMessageBox.Show(result, Resources.BlankDataLoggerCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Tells how the sync ended, reads the synced property anew and refreshes the open windows.
        /// </summary>
        private void synchronizationWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ManualConnectivityManager.IsManuallySynchronizing = false;
            // The status is read only when the worker did not throw. A blank run leaves it null.
            DataLoggerStatus status = e.Error == null ? e.Result as DataLoggerStatus : null;
            if (e.Error != null)
            {
                // The connection message shows whether the link survived the failure.
                Context.SetConnectionMessage(DataLoggerClient.IsConnectedRDL ? Resources.ConnectionStatusConnected : Resources.ConnectionStatusDisconnected);
                Context.SetStatusMessage(Resources.SyncFailedText);
                TopMostMessageBox.Show(e.Error.Message, Resources.SyncFailedText, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (status != null && status.Result == TapWatchCommand.Results.Success)
            {
                Context.SetStatusMessage(Resources.SyncRequestedText + ": " + Resources.ConnectionStatusConnected);
                using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
                {
                    Property synced = dataContext.Properties.FirstOrDefault(p => p.ID == status.PropertyID);
                    // A fresh copy replaces the active property only when none is active or it has
                    // the same ID, so syncing another property does not change what the user is
                    // viewing.
                    if (synced != null && (Context.ActiveProperty == null || Context.ActiveProperty.ID == synced.ID)) Context.ActiveProperty = synced;
                }
                foreach (Form child in MdiChildren)
                {
                    // Each TapWatchFormBase child reloads its data so it shows the synced values.
                    if (child is TapWatchFormBase) ((TapWatchFormBase)child).FetchData();
                }
            }
            else if (status != null)
            {
                // A finished sync that did not succeed shows its message in the status bar only,
                // with no message box.
                Context.SetStatusMessage(status.Message);
            }
            ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();
        }

        /// <summary>
        /// The scheduler's sync of a property: by the connection method last chosen, when the user
        /// holds a key for the property. Sets SchedulerStatus to what it came to.
        /// </summary>
        private DataLoggerStatus ConnectTo(Property property, TapWatchDataContext dataContext, int periodsToSync)
        {
            // Non-interactive mode keeps DataLoggerClient_ErrorOccurred from showing a message box
            // and keeps mdiManager_TabSelecting from blocking tabs.
            DataLoggerClient.IsInteractiveMode = false;
            // Access is checked before any connection is made. A refused check returns a status
            // that carries only a message.
            if (!SecurityClient.CanAccess(property.ID, property.NetworkKey))
            {
                SchedulerStatus = AppointmentStatusType.SecurityFailed;
                return new DataLoggerStatus { Message = Resources.NotAllowedToSeePropDetail };
            }
            try
            {
                DataLoggerClient.Connect(DataLoggerClient.GetRdlConnectionMethod() ?? DatabaseResources.AutoText, property);
            }
            catch (Exception ex)
            {
                // A connection failure returns early with IsConnectionError set, and no sync is
                // attempted.
                SchedulerStatus = AppointmentStatusType.Failed;
                return new DataLoggerStatus { Message = ex.Message, IsConnectionError = true };
            }
            DataLoggerStatus status = DataLoggerClient.Synchronize(dataContext, property, periodsToSync, s => Context.SetStatusMessage(s.StatusMessage));
            // Any result other than success becomes Cancelled when a cancel was requested and
            // Failed otherwise. For example, a stopped run gives Cancelled, while a run that
            // errored with no cancel gives Failed.
            if (status.Result == TapWatchCommand.Results.Success) SchedulerStatus = AppointmentStatusType.Completed;
            else SchedulerStatus = DataLoggerClient.IsCancelRequested ? AppointmentStatusType.Cancelled : AppointmentStatusType.Failed;
            return status;
        }

        private void Connection_Connected(object sender, EventArgs e)
        {
            Context.SetConnectionMessage(Resources.ConnectionStatusConnected);
            ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();
        }

        private void Connection_Disconnected(object sender, EventArgs e)
        {
            Context.SetConnectionMessage(Resources.ConnectionStatusDisconnected);
            ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();
        }

        private void DataLoggerClient_SyncStarted(object sender, EventArgs e)
        {
            Context.SetConnectionMessage(Resources.ConnectionStatusSynchronizing);
            ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();
        }

        private void DataLoggerClient_SyncEnded(object sender, EventArgs e)
        {
            Context.SetConnectionMessage(DataLoggerClient.IsConnectedRDL ? Resources.ConnectionStatusConnected : Resources.ConnectionStatusDisconnected);
            // A cancelled sync also says so in the status bar.
            if (DataLoggerClient.IsCancelRequested) Context.SetStatusMessage(Resources.SyncCancelledText);
            ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();
        }

        private void DataLoggerClient_ErrorOccurred(object sender, DataLoggerClientErrorEventArgs e)
        {
            Context.SetStatusMessage(Resources.ErrorSyncingText);
            // While the scheduler runs, the error goes into the event's error text. Otherwise a
            // message box appears only in interactive mode.
            if (InScheduler) LogToAppointmentEventError(e.Message);
            else if (DataLoggerClient.IsInteractiveMode) TopMostMessageBox.Show(e.Message, Resources.SyncFailedText, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void DataLoggerClient_NonMatchingPropertiesSynced(object sender, DataLoggerClientErrorEventArgs e)
        {
            Context.SetStatusMessage(Resources.CannotSyncPropertyMismatch);
            // Unlike DataLoggerClient_ErrorOccurred, the warning box appears whenever the
            // scheduler is not running, even outside interactive mode.
            if (InScheduler) LogToAppointmentEventError(e.Message);
            else TopMostMessageBox.Show(e.Message, Resources.WarningCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Gives the device-cloud client the TapWatch.com account kept in the system settings.
        /// </summary>
        private void SetupTapWatchComDeviceWebClient()
        {
            using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
            {
                SystemSettings systemSettings = dataContext.SystemSettings.FirstOrDefault();
                // With no settings row, the client keeps its current credentials.
                if (systemSettings == null) return;
                DeviceWebClient.Username = systemSettings.SafeTapWatchComUsername;
                DeviceWebClient.Password = systemSettings.SafeTapWatchComPassword;
            }
        }
    }
}
