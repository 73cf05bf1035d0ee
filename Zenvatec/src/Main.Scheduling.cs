/*
 * Handles scheduling commands for the main MDI form. It links groups and properties through the
 * grouping form, decides whether a tab switch may go ahead, pastes into text boxes, requeues
 * appointment events and starts the scheduler worker. ManageGroups and RunAppointmentEventNext
 * turn the selected grid rows, plus the focused row, into Guids taken from each row's UltraDataRow
 * Tag. They then change PropertyGroup or AppointmentEvent records through a cache data context and
 * rebind the affected grids. The timer tick, InScheduler and AppointmentEventToRun share state:
 * the tick starts a background worker only while InScheduler is false, sets that flag first, and
 * clears the current event that LogToAppointmentEventError appends to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Zenvatec {
    public partial class Main : System.Windows.Forms.Form {
        /// <summary>
        /// Does nothing unless the active MDI tab holds a SchedulerGroupingForm. The grouping
        /// form's active tab key picks the direction: "GroupView" links the chosen groups to
        /// properties, "PropertyView" links the chosen properties to groups, and any other key does
        /// nothing.
        /// </summary>
        private void ManageGroups() {
            if (mdiManager != null) {
                if (mdiManager.ActiveTab.Form is Zenvatec.Forms.SchedulerGroupingForm) {
                    Zenvatec.Forms.SchedulerGroupingForm activeForm = (Zenvatec.Forms.SchedulerGroupingForm)mdiManager.ActiveTab.Form;
                    string activeTabKey = activeForm.tabControl.ActiveTab.Key;

                    if (activeTabKey == "GroupView") {
                        Infragistics.Win.UltraWinGrid.SelectedRowsCollection selectedRows = activeForm.schedulerGroupGroupViewGrid.Selected.Rows;
                        Infragistics.Win.UltraWinGrid.UltraGridRow activeRow = activeForm.schedulerGroupGroupViewGrid.ActiveRow;

                        List<Guid> groupIDs = new List<Guid>();

                        // Each grid row is bound to an UltraDataRow whose Tag holds the group's
                        // Guid, so the cast relies on the grid being bound to such rows.
                        foreach (Infragistics.Win.UltraWinGrid.UltraGridRow selectedRow in selectedRows) {
                            groupIDs.Add((Guid)((Infragistics.Win.UltraWinDataSource.UltraDataRow)selectedRow.ListObject).Tag);
                        }

                        // The focused row counts even when it is not selected, and the Contains
                        // check keeps it from being added twice. For example, selected {A,B} with
                        // active C gives {A,B,C}, while active A still gives {A,B}. Template add
                        // rows are skipped because they are the grid's new-row placeholder rather
                        // than a stored group.
                        if (activeRow != null) {
                            Guid activeRowID = (Guid)((Infragistics.Win.UltraWinDataSource.UltraDataRow)activeRow.ListObject).Tag;

                            if (!groupIDs.Contains(activeRowID) && !activeRow.IsTemplateAddRow && !activeRow.IsUnmodifiedTemplateAddRow) {
                                groupIDs.Add((Guid)((Infragistics.Win.UltraWinDataSource.UltraDataRow)activeRow.ListObject).Tag);
                            }
                        }

                        // With no selected or usable active row the dialog is never shown.
                        if (groupIDs.Count > 0) {
                            Zenvatec.Forms.AssignGroupsToPropertiesForm assignGroupsToPropertiesForm = new Zenvatec.Forms.AssignGroupsToPropertiesForm(groupIDs);
                            DialogResult dialogResult = assignGroupsToPropertiesForm.ShowDialog();

                            if (dialogResult == System.Windows.Forms.DialogResult.OK) {
                                using (WaitCursor waitCursor = new WaitCursor()) {
                                    // The dialog's grid data source still holds the checkbox
                                    // states after the dialog closes, so they are read here rather
                                    // than returned by the dialog.
                                    Zenvatec.DataSources.PropertySelectionDataSource propertySelectionDataSource = (Zenvatec.DataSources.PropertySelectionDataSource)assignGroupsToPropertiesForm.groupPropertyViewGrid.DataSource;


                                    // Every property row is paired with every group ID. A true
                                    // IsSelected inserts the link if it is missing, a false one
                                    // deletes an existing link, and DBNull leaves that pair
                                    // untouched. For example, 3 property rows and 2 groups give 6
                                    // pairs.
                                    foreach (Infragistics.Win.UltraWinDataSource.UltraDataRow dataRow in propertySelectionDataSource.Rows) {
                                        // The groups come from the data source's own GroupIDs, not
                                        // from the local groupIDs list built above.
                                        foreach (Guid groupID in propertySelectionDataSource.GroupIDs) {
                                            Guid propertyID = (Guid)dataRow.Tag;

                                            object isSelectedValue = dataRow["IsSelected"];

                                            if (isSelectedValue != System.DBNull.Value) {
                                                bool isSelected = (bool)isSelectedValue;

                                                // A fresh context is opened and submitted for every
                                                // pair, so each pair commits on its own. An
                                                // exception part way through leaves the earlier
                                                // pairs already saved.
                                                using (Zenvatec.TapWatch.Databases.DataEntities.TapWatchDataContext tapWatchDataContext = Context.GetCacheDataContext()) {
                                                    // Only the first matching link is taken, so if
                                                    // duplicate rows exist for a pair, one delete
                                                    // removes just one of them.
                                                    var existing = tapWatchDataContext.PropertyGroups.Where(pg => (pg.PropertyID.Equals(propertyID)) && (pg.GroupID.Equals(groupID))).FirstOrDefault();

                                                    bool exists = existing != null;

                                                    if (isSelected && !exists) {
                                                        Zenvatec.TapWatch.Databases.DataEntities.PropertyGroup propertyGroup = new Zenvatec.TapWatch.Databases.DataEntities.PropertyGroup();

                                                        // Each new link gets its own freshly generated Guid
                                                        // as its ID, apart from the property and group IDs
                                                        // it joins.
                                                        propertyGroup.ID = Guid.NewGuid();
                                                        propertyGroup.PropertyID = propertyID;
                                                        propertyGroup.GroupID = groupID;

                                                        tapWatchDataContext.PropertyGroups.InsertOnSubmit(propertyGroup);
                                                    }
                                                    else if (!isSelected && exists) {
                                                        tapWatchDataContext.PropertyGroups.DeleteOnSubmit(existing);
                                                    }

                                                    // This runs even when nothing was queued for the
                                                    // pair.
                                                    tapWatchDataContext.SubmitChanges();
                                                }

                                            }
                                        }
                                    }

                                    // Rebinding after all pairs are written makes the group view
                                    // show the new assignments.
                                    activeForm.schedulerGroupGroupViewGrid.SetDataSource();
                                }
                            }
                        }
                    }
                    else if (activeTabKey == "PropertyView") {
                        // Mirrors the group view with the roles swapped: the collected rows are
                        // properties, and the dialog's rows are groups.
                        Infragistics.Win.UltraWinGrid.SelectedRowsCollection selectedRows = activeForm.schedulerGroupPropertyViewGrid.Selected.Rows;
                        Infragistics.Win.UltraWinGrid.UltraGridRow activeRow = activeForm.schedulerGroupPropertyViewGrid.ActiveRow;

                        List<Guid> propertyIDs = new List<Guid>();

                        foreach (Infragistics.Win.UltraWinGrid.UltraGridRow selectedRow in selectedRows) {
                            propertyIDs.Add((Guid)((Infragistics.Win.UltraWinDataSource.UltraDataRow)selectedRow.ListObject).Tag);
                        }

                        if (activeRow != null) {
                            Guid activeRowID = (Guid)((Infragistics.Win.UltraWinDataSource.UltraDataRow)activeRow.ListObject).Tag;

                            // Unlike the group view, the active row is not checked for being a
                            // template add row before it is added.
                            if (!propertyIDs.Contains(activeRowID)) {
                                propertyIDs.Add((Guid)((Infragistics.Win.UltraWinDataSource.UltraDataRow)activeRow.ListObject).Tag);
                            }
                        }

                        if (propertyIDs.Count > 0) {
                            Zenvatec.Forms.AssignPropertiesToGroupsForm assignPropertiesToGroupsForm = new Zenvatec.Forms.AssignPropertiesToGroupsForm(propertyIDs);
                            DialogResult dialogResult = assignPropertiesToGroupsForm.ShowDialog();

                            if (dialogResult == System.Windows.Forms.DialogResult.OK) {
                                using (WaitCursor waitCursor = new WaitCursor()) {
                                    Zenvatec.DataSources.GroupSelectionDataSource groupSelectionDataSource = (Zenvatec.DataSources.GroupSelectionDataSource)assignPropertiesToGroupsForm.groupPropertyViewGrid.DataSource;

                                    foreach (Infragistics.Win.UltraWinDataSource.UltraDataRow dataRow in groupSelectionDataSource.Rows) {
                                        // The outer loop runs over the dialog's group rows and the
                                        // inner loop over its PropertyIDs, so each (property,
                                        // group) pair again gets its own context and commit.
                                        foreach (Guid propertyID in groupSelectionDataSource.PropertyIDs) {
                                            Guid groupID = (Guid)dataRow.Tag;

                                            object isSelectedValue = dataRow["IsSelected"];

                                            if (isSelectedValue != System.DBNull.Value) {
                                                bool isSelected = (bool)isSelectedValue;

                                                using (Zenvatec.TapWatch.Databases.DataEntities.TapWatchDataContext tapWatchDataContext = Context.GetCacheDataContext()) {
                                                    var existing = tapWatchDataContext.PropertyGroups.Where(pg => pg.PropertyID.Equals(propertyID) && pg.GroupID.Equals(groupID)).FirstOrDefault();

                                                    bool exists = existing != null;

                                                    if (isSelected && !exists) {
                                                        Zenvatec.TapWatch.Databases.DataEntities.PropertyGroup propertyGroup = new Zenvatec.TapWatch.Databases.DataEntities.PropertyGroup();

                                                        propertyGroup.ID = Guid.NewGuid();
                                                        propertyGroup.PropertyID = propertyID;
                                                        propertyGroup.GroupID = groupID;

                                                        tapWatchDataContext.PropertyGroups.InsertOnSubmit(propertyGroup);
                                                    }
                                                    else if (!isSelected && exists) {
                                                        tapWatchDataContext.PropertyGroups.DeleteOnSubmit(existing);
                                                    }

                                                    tapWatchDataContext.SubmitChanges();
                                                }
                                            }
                                        }
                                    }

                                    // Only the property view grid is rebound here.
                                    activeForm.schedulerGroupPropertyViewGrid.SetDataSource();
                                }
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// The checks run in order and only the first one that matches acts. Setting e.Cancel keeps
        /// the current tab in place.
        /// </summary>
        private void mdiManager_TabSelecting(object sender, Infragistics.Win.UltraWinTabbedMdi.CancelableMdiTabEventArgs e) {
            // When this returns true, the switch is cancelled before any connectivity rule is
            // considered.
            bool checkDirtyRaised = RaiseCheckDirtyFormsEvent();

            if(checkDirtyRaised) {
                e.Cancel = true;
            }
            else if (DataLoggerClient.IsSynchronizing && DataLoggerClient.IsInteractiveMode && (e.Tab.Form is Zenvatec.Forms.PropertyListForm)) {
                TopMostMessageBox.Show("Synchronization in progress.  Please wait.", "Wait", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
            else if (DataLoggerClient.IsSynchronizing && DataLoggerClient.IsInteractiveMode && (e.Tab.Form is Zenvatec.Forms.ScheduleForm)) {
                TopMostMessageBox.Show("Synchronization in progress.  Please wait.", "Wait", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
            else if (DataLoggerClient.IsSynchronizing && DataLoggerClient.IsInteractiveMode && (e.Tab.Form is Zenvatec.Forms.AccessKeyForm)) {
                TopMostMessageBox.Show("Synchronization in progress.  Please wait.", "Wait", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
            else if (
                DataLoggerClient.IsConnectedRDL
                && ((DataLoggerClient.HowConnected == Zenvatec.TapWatch.Connectivity.Connection.Serial)
                    || (DataLoggerClient.HowConnected == Zenvatec.TapWatch.Connectivity.Connection.Modem))
                && ((e.Tab.Form is Zenvatec.Forms.PropertyListForm)
                    || (e.Tab.Form is Zenvatec.Forms.ScheduleForm)
                    || (e.Tab.Form is Zenvatec.Forms.AccessKeyForm))
                ) {
                DialogResult result = TopMostMessageBox.Show("You must be disconnected to navigate away from Property Detail tabs. Disconnect now?", "Confirm Action", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                if(result == System.Windows.Forms.DialogResult.Yes) {
                    Zenvatec.TapWatch.Connectivity.ManualConnectivityManager.DisconnectAll();
                }
                else {
                    e.Cancel = true;
                }
            }
            else if (DataLoggerClient.IsConnectedRDL && DataLoggerClient.HowConnected == Zenvatec.TapWatch.Connectivity.Connection.Modem) {
                if (e.Tab.Form is Zenvatec.Forms.PropertyListForm && IsSynchronizingWithExistingProperty == true)
                    Zenvatec.TapWatch.Connectivity.ManualConnectivityManager.DisconnectAll();
            }
            else {
                if (e.Tab.Form is Zenvatec.Forms.PropertyListForm) {
                    Zenvatec.TapWatch.Connectivity.ManualConnectivityManager.DisconnectAll();
                }
            }
        }

        /// <summary>
        /// Pastes only into a plain TextBox that has focus on the active MDI form; any other
        /// focused control is ignored.
        /// </summary>
        private void PasteText() {
            if (mdiManager != null) {
                System.Windows.Forms.Control activeControl = mdiManager.ActiveTab.Form.ActiveControl;

                if (activeControl is System.Windows.Forms.TextBox) {
                    ((System.Windows.Forms.TextBox)activeControl).Paste();
                }
            }
        }

        /// <summary>
        /// Requeues appointment events from either the event history form or the to-do form. Every
        /// event that is found gets SortOrder 0, ActualStart set to the current UTC time and the
        /// Pending status name as its Status string. Other active forms are ignored.
        /// </summary>
        private void RunAppointmentEventNext() {
            if (mdiManager != null) {
                if (mdiManager.ActiveTab.Form is Zenvatec.Forms.SchedulerEventHistoryForm) {
                    Zenvatec.Forms.SchedulerEventHistoryForm schedulerEventHistoryForm = (Zenvatec.Forms.SchedulerEventHistoryForm)mdiManager.ActiveTab.Form;

                    // Adding the focused row to the selection lets a single focused row be acted
                    // on without being explicitly selected.
                    if (!schedulerEventHistoryForm.schedulerEventHistoryGrid.Selected.Rows.Contains(schedulerEventHistoryForm.schedulerEventHistoryGrid.ActiveRow)) {
                        if (schedulerEventHistoryForm.schedulerEventHistoryGrid.ActiveRow != null) {
                            schedulerEventHistoryForm.schedulerEventHistoryGrid.Selected.Rows.Add(schedulerEventHistoryForm.schedulerEventHistoryGrid.ActiveRow);
                        }
                    }

                    // One context serves every selected row, so all changes go to the database in
                    // the single SubmitChanges below.
                    using (Zenvatec.TapWatch.Databases.DataEntities.TapWatchDataContext tapWatchDataContext = Context.GetCacheDataContext()) {
                        foreach (Infragistics.Win.UltraWinGrid.UltraGridRow selectedRow in schedulerEventHistoryForm.schedulerEventHistoryGrid.Selected.Rows) {
                            Guid selectedRowID = (Guid)((Infragistics.Win.UltraWinDataSource.UltraDataRow)selectedRow.ListObject).Tag;

                            // History rows hold log entry IDs, so the event is reached in two
                            // steps: the log entry first, then the event named by its
                            // AppointmentEventID.
                            var appointmentEventLogEntry = tapWatchDataContext.AppointmentEventLogs.Where(ael => ael.ID.Equals(selectedRowID)).FirstOrDefault();

                            Zenvatec.TapWatch.Databases.DataEntities.AppointmentEvent appointmentEvent = tapWatchDataContext.AppointmentEvents.Where(ae => ae.ID.Equals(appointmentEventLogEntry.AppointmentEventID)).FirstOrDefault();

                            // Rows whose event no longer exists are skipped without error.
                            if (appointmentEvent != null) {
                                appointmentEvent.SortOrder = 0;
                                appointmentEvent.ActualStart = DateTime.UtcNow;
                                appointmentEvent.Status = Zenvatec.Scheduling.AppointmentStatusType.Pending.ToString();
                            }
                        }

                        // The changes are submitted and the connection closed before the same
                        // context is passed on to refresh the grids.
                        tapWatchDataContext.SubmitChanges();
                        tapWatchDataContext.Connection.Close();

                        RefreshSchedulerGrids(tapWatchDataContext);
                    }
                }
                else if (mdiManager.ActiveTab.Form is Zenvatec.Forms.SchedulerToDoForm) {
                    Zenvatec.Forms.SchedulerToDoForm schedulerToDoForm = (Zenvatec.Forms.SchedulerToDoForm)mdiManager.ActiveTab.Form;

                    if (!schedulerToDoForm.schedulerToDoGrid.Selected.Rows.Contains(schedulerToDoForm.schedulerToDoGrid.ActiveRow)) {
                        if (schedulerToDoForm.schedulerToDoGrid.ActiveRow != null) {
                            schedulerToDoForm.schedulerToDoGrid.Selected.Rows.Add(schedulerToDoForm.schedulerToDoGrid.ActiveRow);
                        }
                    }

                    using (Zenvatec.TapWatch.Databases.DataEntities.TapWatchDataContext tapWatchDataContext = Context.GetCacheDataContext()) {
                        foreach (Infragistics.Win.UltraWinGrid.UltraGridRow selectedRow in schedulerToDoForm.schedulerToDoGrid.Selected.Rows) {
                            // To-do rows hold the event ID itself, so no log lookup is needed
                            // here.
                            Guid selectedRowID = (Guid)((Infragistics.Win.UltraWinDataSource.UltraDataRow)selectedRow.ListObject).Tag;

                            Zenvatec.TapWatch.Databases.DataEntities.AppointmentEvent appointmentEvent = tapWatchDataContext.AppointmentEvents.Where(ae => ae.ID.Equals(selectedRowID)).FirstOrDefault();

                            if (appointmentEvent != null) {
                                appointmentEvent.SortOrder = 0;
                                appointmentEvent.ActualStart = DateTime.UtcNow;
                                appointmentEvent.Status = Zenvatec.Scheduling.AppointmentStatusType.Pending.ToString();
                            }
                        }

                        tapWatchDataContext.SubmitChanges();
                        tapWatchDataContext.Connection.Close();

                        RefreshSchedulerGrids(tapWatchDataContext);
                    }
                }
            }
        }

        /// <summary>
        /// The tick returns early when the scheduler is disabled in settings or a run is already
        /// under way. Setting InScheduler before the thread starts makes any later tick skip until
        /// the flag is cleared again.
        /// </summary>
        private void schedulerTimer_Tick(object sender, EventArgs e) {
            if (Zenvatec.Properties.Settings.Default.IsSchedulerDisabled || InScheduler) return;

            InScheduler = true;

            // Clearing the current event means errors logged before a new event is chosen are
            // dropped rather than attached to the previous one.
            AppointmentEventToRun = null;

            this.schedulerThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.schedulerWorker_DoWork));
            // As a background thread, the worker does not keep the process alive when the
            // application exits.
            this.schedulerThread.IsBackground = true;
            this.schedulerThread.Start();
        }

        /// <summary>
        /// This is the reentrancy flag checked and set by the timer tick. The public setter lets
        /// code outside this class clear it.
        /// </summary>
        public bool InScheduler {
            get {
                return inScheduler;
            }
            set {
                inScheduler = value;
            }
        }

        /// <summary>
        /// A null or empty message is recorded as "(empty)". Each message is appended with a
        /// trailing ";". For example, "timeout" and then "busy" give "timeout;busy;" after any
        /// existing text. Nothing is recorded while no event is current.
        /// </summary>
        public void LogToAppointmentEventError(string msg) {
            if (string.IsNullOrEmpty(msg)) msg = "(empty)";

            if (AppointmentEventToRun != null)
                AppointmentEventToRun.Error += msg + ";";
        }

        /// <summary>
        /// This only raises the IsCancelScheduler flag; it does not stop the worker thread
        /// directly.
        /// </summary>
        private void CancelScheduler() {
            IsCancelScheduler = true;
        }

        /// <summary>
        /// This resets the flag raised by CancelScheduler.
        /// </summary>
        private void ClearIsCancelScheduler() {
            IsCancelScheduler = false;
        }

        /// <summary>
        /// The timer tick sets this to null before each run, and LogToAppointmentEventError writes
        /// to its Error while it is set. The private setter limits assignment to this class.
        /// </summary>
        public Zenvatec.TapWatch.Databases.DataEntities.AppointmentEvent AppointmentEventToRun { get; private set; }
    }
}
