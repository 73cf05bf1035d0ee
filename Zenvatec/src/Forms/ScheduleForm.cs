/*
 * Shows a month calendar bound to the scheduler calendar object held by Context, and keeps that
 * calendar in step with the cache database. The constructor swaps in the shared calendar object
 * and subscribes to its events. The handlers then give new appointments Guid keys and block
 * deletion of active events. They also delete matching rows, swap the built-in appointment dialog
 * for TapWatchAppointmentDialog and stamp group details onto saved appointments. Mouse clicks on
 * the month view set the active day and turn the New, NewScheduleEvent and Delete tools on or off.
 * Closing detaches most handlers and then saves the scheduler data.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using Zenvatec.Forms;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinSchedule;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.Scheduling;

namespace Zenvatec.Forms
{
    public class ScheduleForm : TapWatchFormBase
    {
        /// <summary>
        /// Set each time the custom dialog opens. ValidateAppointment reads the chosen property
        /// group from it, so it holds the latest dialog even after that dialog closes.
        /// </summary>
        public TapWatchAppointmentDialog appointmentDialog;
        UltraCalendarLook calendarLook;
        /// <summary>
        /// The designer creates this instance, but the constructor replaces it with the shared
        /// Context instance. The month view, any day view and these handlers therefore all work on
        /// the same appointments.
        /// </summary>
        UltraCalendarInfo calendarInfo;
        public UltraMonthViewSingle monthViewSingle;
        /// <summary>
        /// When set, the appointment dialog is shown with this form as its owner.
        /// </summary>
        private Zenvatec.Forms.DayViewForm dayViewForm;
        private System.ComponentModel.IContainer components = null;

        public ScheduleForm()
        {
            this.InitializeComponent();

            // Must run before the binding and subscriptions below, or they would attach to the
            // designer instance.
            this.calendarInfo = Context.SchedulerCalendarInfo;

            this.monthViewSingle.CalendarInfo = this.calendarInfo;
            // The shared calendar object outlives this form, so its handlers are removed when the
            // form closes.
            this.Closing += new CancelEventHandler(ScheduleForm_Closing);

            this.calendarInfo.AfterAppointmentAdded += new AppointmentEventHandler(calendarInfo_AfterAppointmentAdded);
            this.calendarInfo.AfterAppointmentRemoved += new EventHandler(calendarInfo_AfterAppointmentRemoved);
            this.calendarInfo.BeforeAppointmentRemoved += new CancelableAppointmentEventHandler(calendarInfo_BeforeAppointmentRemoved);
            this.calendarInfo.BeforeDisplayAppointmentDialog += new DisplayAppointmentDialogEventHandler(calendarInfo_BeforeDisplayAppointmentDialog);
            this.calendarInfo.ValidateAppointment += new ValidateAppointmentEventHandler(calendarInfo_ValidateAppointment);
            this.calendarInfo.BeforeRecurringAppointmentDeleted += new BeforeRecurringAppointmentDeletedEventHandler(calendarInfo_BeforeRecurringAppointmentDeleted);
            this.calendarInfo.AllowAllDayEvents = false;
        }

        /// <summary>
        /// Securing this form only means reconfiguring the shared toolbar.
        /// </summary>
        public override void SecureForm()
        {
            InitializeToolbar();
        }

        internal Zenvatec.Forms.DayViewForm DayViewForm
        {
            get
            {
                return dayViewForm;
            }
            set
            {
                dayViewForm = value;
            }
        }

        internal override string MdiFormTitle
        {
            get
            {
                return string.Format(Properties.Resources.ApplicationTitleScheduler, Properties.Resources.ApplicationTitleCaption);
            }
        }

        internal override void InitializeToolbar()
        {
            // Tools are configured only when the form is hosted as an MDI child; a standalone form
            // leaves the toolbar untouched.
            if (this.MdiParent != null)
            {
                Context.MainForm.ConfigureTool("Disconnect", true, true);
                Context.MainForm.ConfigureTool("Delete", true, true, "Delete Event");
                Context.MainForm.ConfigureTool("New", true, true);
                Context.MainForm.ConfigureTool("NewScheduleEvent", true, true);
                Context.MainForm.ToolbarsManager.SetContextMenuUltra(this, "Context");
            }
        }

        internal override void UpdateStatusBar()
        {
            // The schedule has no statistics to show, so any message left by another form is
            // cleared.
            Context.SetStatisticsMessage(string.Empty);
        }

        void calendarInfo_AfterAppointmentAdded(object sender, AppointmentEventArgs e)
        {
            // Every added appointment gets a fresh Guid key. The delete handler casts DataKey back
            // to Guid to find the matching database rows.
            e.Appointment.DataKey = Guid.NewGuid();
        }

        /// <summary>
        /// The appointment's DataKey must hold a Guid, or the cast below fails. If an Active
        /// AppointmentEvent exists for that id, the removal is cancelled with a warning. Otherwise
        /// the rows are deleted: from Variances for a variance, or else from Appointments together
        /// with their event log rows.
        /// </summary>
        static void calendarInfo_BeforeAppointmentRemoved(object sender, CancelableAppointmentEventArgs e)
        {
            using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
            {
                Guid appointmentId = (Guid)e.Appointment.DataKey;

                AppointmentEvent appointmentEvent = dataContext.AppointmentEvents
                    .Where(ae => ae.AppointmentID.Equals(appointmentId) &&
                        ae.Status.Equals(AppointmentStatusType.Active)).FirstOrDefault();

                if (appointmentEvent == null)
                {
                    if (e.Appointment.IsVariance)
                    {
                        dataContext.Variances.DeleteAllOnSubmit(dataContext.Variances.Where(v => v.ID == appointmentId));
                    }
                    else
                    {
                        dataContext.Appointments.DeleteAllOnSubmit(dataContext.Appointments.Where(a => a.ID == appointmentId));
                        dataContext.AppointmentEventLogs.DeleteAllOnSubmit(dataContext.AppointmentEventLogs.Where(a => a.AppointmentID == appointmentId));
                    }

                    // The deletions are committed here, before the calendar finishes removing the
                    // appointment.
                    dataContext.SubmitChanges();
                }
                else
                {
                    TopMostMessageBox.Show("You can not delete an event that is currently active.", "Delete Event", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.Cancel = true;
                }
            }
        }

        void calendarInfo_AfterAppointmentRemoved(object sender, EventArgs e)
        {
            // Clears the highlight left on the active day after the appointment disappears.
            this.calendarInfo.ActiveDay.Selected = false;
        }

        void calendarInfo_BeforeDisplayAppointmentDialog(object sender, DisplayAppointmentDialogEventArgs e)
        {
            // The built-in dialog is always suppressed; the custom dialog below, or nothing at
            // all, is shown instead.
            e.Cancel = true;

            using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
            {
                // The context is only read, so change tracking is turned off.
                dataContext.ObjectTrackingEnabled = false;

                // An event needs a property group, so with no groups a warning is shown and no
                // dialog opens.
                if (dataContext.Groups.Any())
                {
                    this.appointmentDialog = new TapWatchAppointmentDialog(this.calendarInfo, e.Appointment, e.IsExistingAppointment);

                    // With no day view open, the dialog is shown without an explicit owner.
                    if (this.DayViewForm == null)
                    {
                        this.appointmentDialog.ShowDialog();
                    }
                    else
                    {
                        this.appointmentDialog.ShowDialog(this.DayViewForm);
                    }
                }
                else
                {
                    MessageBox.Show("You must first create at least one property group in order to create an event.", "No Groups", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        static void calendarInfo_BeforeRecurringAppointmentDeleted(object sender, BeforeRecurringAppointmentDeletedEventArgs e)
        {
            // Deleting a recurring appointment removes only the chosen occurrence and leaves the
            // rest of the series.
            e.RecurrenceEditType = RecurrenceEditType.Occurrence;
        }

        void calendarInfo_ValidateAppointment(object sender, ValidateAppointmentEventArgs e)
        {
            // Acts only when a save is requested and a custom dialog has been opened.
            if (e.SaveChanges == true)
            {
                if (this.appointmentDialog != null)
                {
                    // Every appointment saved here is stamped with the OutFileExport event type.
                    string eventType = "OutFileExport";
                    object groupID = this.appointmentDialog.Addendum.propertyGroupCombo.Value;
                    string value = this.appointmentDialog.Addendum.propertyGroupCombo.Text;

                    if (groupID != null)
                    {
                        Infragistics.Win.UltraWinSchedule.Appointment appointment = e.Appointment;

                        // Gives a key to an appointment that has none at this point, so the delete
                        // handler's Guid cast finds one.
                        if (appointment.DataKey == null)
                        {
                            appointment.DataKey = Guid.NewGuid();
                        }

                        if (appointment.Tag == null)
                        {
                            appointment.Tag = new TapWatchAppointment();
                        }

                        // Copies the start time, group id, group name and event type into the
                        // TapWatchAppointment kept in Tag.
                        TapWatchAppointment tapWatchAppointment = (TapWatchAppointment)appointment.Tag;
                        tapWatchAppointment.Start = appointment.StartDateTime;
                        tapWatchAppointment.GroupID = (Guid)groupID;
                        tapWatchAppointment.GroupName = value;
                        tapWatchAppointment.EventType = eventType;
                        // Start and end are made equal, so each event is a single point in time
                        // rather than a span.
                        appointment.EndDateTime = appointment.StartDateTime;

                        // Only an empty or default subject is replaced. For example, choosing
                        // group "North" with the OutFileExport type gives the subject "North".
                        if (string.IsNullOrEmpty(e.Appointment.Subject) || e.Appointment.Subject == "New Appointment")
                        {
                            if (tapWatchAppointment.EventType == "OutFileExport")
                            {
                                appointment.Subject = string.Format(tapWatchAppointment.GroupName);
                            }
                            else if (tapWatchAppointment.EventType == "Connect")
                            {
                                appointment.Subject = string.Format("Connect and Sync for {0}", tapWatchAppointment.GroupName);
                            }
                            else
                            {
                                appointment.Subject = string.Format("Unknown Appointment Type for {0}", tapWatchAppointment.GroupName);
                            }
                        }
                    }
                    else
                    {
                        // With no group chosen, the dialog stays open, nothing is saved and the
                        // invalid group message is shown.
                        e.CloseDialog = false;
                        e.SaveChanges = false;
                        e.Message = Properties.Resources.InvalidPropertyGroupMessage;
                    }
                }
            }
        }

        /// <summary>
        /// A click outside any day changes nothing. On a day, that day becomes active. A
        /// right-click on an appointment selects only that appointment, enables Delete and disables
        /// both New tools. A right-click on an empty spot does the reverse. A left-click always
        /// enables the New tools and enables Delete only over an appointment.
        /// </summary>
        private void monthViewSingle_MouseDown(object sender, MouseEventArgs e)
        {
            UltraToolbarsManager toolbarsManager = MdiParent.ToolbarsManager;
            Infragistics.Win.UltraWinSchedule.Day day = this.monthViewSingle.GetDayFromPoint(e.X, e.Y);

            if (day != null)
            {
                this.calendarInfo.ActiveDay = day;
                Infragistics.Win.UltraWinSchedule.Appointment appt = this.monthViewSingle.GetAppointmentFromPoint(e.X, e.Y);

                if (e.Button == MouseButtons.Right)
                {
                    if (appt != null)
                    {
                        // The selection is reset first, so a later Delete acts on just the clicked
                        // appointment.
                        this.calendarInfo.SelectedAppointments.Clear();
                        this.calendarInfo.SelectedAppointments.Add(appt);
                        toolbarsManager.Tools["New"].SharedProps.Enabled = false;
                        toolbarsManager.Tools["NewScheduleEvent"].SharedProps.Enabled = false;
                        toolbarsManager.Tools["Delete"].SharedProps.Visible = true;
                        toolbarsManager.Tools["Delete"].SharedProps.Enabled = true;
                    }
                    else
                    {
                        toolbarsManager.Tools["New"].SharedProps.Enabled = true;
                        toolbarsManager.Tools["NewScheduleEvent"].SharedProps.Enabled = true;
                        toolbarsManager.Tools["Delete"].SharedProps.Enabled = false;
                    }
                }
                else if (e.Button == MouseButtons.Left)
                {
                    if (appt != null)
                    {
                        toolbarsManager.Tools["New"].SharedProps.Enabled = true;
                        toolbarsManager.Tools["NewScheduleEvent"].SharedProps.Enabled = true;
                        toolbarsManager.Tools["Delete"].SharedProps.Enabled = true;
                    }
                    else
                    {
                        toolbarsManager.Tools["New"].SharedProps.Enabled = true;
                        toolbarsManager.Tools["NewScheduleEvent"].SharedProps.Enabled = true;
                        toolbarsManager.Tools["Delete"].SharedProps.Enabled = false;
                    }
                }
            }
        }

        void ScheduleForm_Closing(object sender, CancelEventArgs e)
        {
            // Removes the same handler methods the constructor added, so the shared calendar stops
            // calling into this closed form.
            this.calendarInfo.AfterAppointmentAdded -= new AppointmentEventHandler(calendarInfo_AfterAppointmentAdded);
            this.calendarInfo.AfterAppointmentRemoved -= new EventHandler(calendarInfo_AfterAppointmentRemoved);
            this.calendarInfo.BeforeAppointmentRemoved -= new CancelableAppointmentEventHandler(calendarInfo_BeforeAppointmentRemoved);
            this.calendarInfo.BeforeDisplayAppointmentDialog -= new DisplayAppointmentDialogEventHandler(calendarInfo_BeforeDisplayAppointmentDialog);
            this.calendarInfo.ValidateAppointment -= new ValidateAppointmentEventHandler(calendarInfo_ValidateAppointment);

            // Saves the scheduler data through a new cache data context once the handlers are
            // removed.
            Context.SaveSchedulerData(Context.GetCacheDataContext());
        }

        private void monthViewSingle_MoreActivityIndicatorClicked(object sender, MoreActivityIndicatorClickedEventArgs e)
        {
            // Opens a modal day view on the shared calendar, with only the active day selected.
            DayViewForm dayView = new DayViewForm(this);
            dayView.ultraDayView.CalendarInfo = this.calendarInfo;
            dayView.ultraDayView.CalendarInfo.SelectedDateRanges.Clear();
            dayView.ultraDayView.CalendarInfo.SelectedDateRanges.Add(this.calendarInfo.ActiveDay.Date);
            dayView.ShowDialog();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components, which include the designer-made calendar look and
            // calendar info.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: single selection for days and activities, recurring appointments
        /// allowed, no click-to-add indicator, and AM/PM times.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.calendarLook = new Infragistics.Win.UltraWinSchedule.UltraCalendarLook(this.components);
            this.calendarInfo = new Infragistics.Win.UltraWinSchedule.UltraCalendarInfo(this.components);
            this.monthViewSingle = new Infragistics.Win.UltraWinSchedule.UltraMonthViewSingle();
            ((System.ComponentModel.ISupportInitialize)(this.monthViewSingle)).BeginInit();
            this.SuspendLayout();
            // 
            // calendarInfo
            // 
            this.calendarInfo.AllowRecurringAppointments = true;
            this.calendarInfo.AlternateSelectTypeDay = Infragistics.Win.UltraWinSchedule.SelectType.Single;
            this.calendarInfo.AppointmentActionsEnabled = false;
            this.calendarInfo.SelectTypeActivity = Infragistics.Win.UltraWinSchedule.SelectType.Single;
            this.calendarInfo.SelectTypeDay = Infragistics.Win.UltraWinSchedule.SelectType.Single;
            // 
            // monthViewSingle
            // 
            this.monthViewSingle.CalendarLook = this.calendarLook;
            this.monthViewSingle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.monthViewSingle.Location = new System.Drawing.Point(0, 0);
            this.monthViewSingle.Name = "monthViewSingle";
            this.monthViewSingle.ShowClickToAddIndicator = Infragistics.Win.DefaultableBoolean.False;
            this.monthViewSingle.Size = new System.Drawing.Size(796, 506);
            this.monthViewSingle.TabIndex = 0;
            this.monthViewSingle.TimeDisplayStyle = Infragistics.Win.UltraWinSchedule.TimeDisplayStyleEnum.AMPM;
            this.monthViewSingle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.monthViewSingle_MouseDown);
            this.monthViewSingle.MoreActivityIndicatorClicked += new Infragistics.Win.UltraWinSchedule.MoreActivityIndicatorClickedEventHandler(this.monthViewSingle_MoreActivityIndicatorClicked);
            // 
            // ScheduleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(796, 506);
            this.Controls.Add(this.monthViewSingle);
            this.Name = "ScheduleForm";
            this.Text = "Calendar";
            ((System.ComponentModel.ISupportInitialize)(this.monthViewSingle)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
