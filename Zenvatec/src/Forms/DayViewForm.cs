/*
 * A day-view window that, on Load, adds three fixed appointments for today to its calendar,
 * selects an appointment, and then registers itself as its owning ScheduleForm's DayViewForm.
 * Closing clears that registration. While the day view is in text-editing state, every built-in
 * day-view action is cancelled, and the Up and Down keys move the selection to the neighbouring
 * appointment and scroll it into view.
 */
using Infragistics.Win.UltraWinSchedule;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;



namespace Zenvatec.Forms
{
    public class DayViewForm : Form
    {
        /// <summary>
        /// Owner form; it references this form from Load until FormClosing clears it.
        /// </summary>
        ScheduleForm scheduleForm;

        /// <summary>
        /// Holds the appointments; InitializeComponent sets it as ultraDayView.CalendarInfo, so
        /// whatever Load adds here is what the view reads back.
        /// </summary>
        UltraCalendarInfo ultraCalendarInfo;
        UltraCalendarLook ultraCalendarLook;
        public UltraDayView ultraDayView;
        IContainer components = null;

        /// <summary>
        /// Stores the owner but does not register with it yet; the owner must not be null, because
        /// Load and FormClosing both use it.
        /// </summary>
        public DayViewForm(ScheduleForm owningForm)
        {
            this.scheduleForm = owningForm;
            InitializeComponent();
        }

        void DayViewForm_Load(object sender, EventArgs e)
        {
            // Hardcoded sample appointments for today.
            //
            DateTime testDate = DateTime.Today;
            // Times are hours past midnight today: 9–10, 11–12 and 14–18.
            Appointment appointment = new Appointment(testDate.AddHours(9), testDate.AddHours(10));
            appointment.Subject = "First Appointment";
            ultraCalendarInfo.Appointments.Add(appointment);
            appointment = new Appointment(testDate.AddHours(11), testDate.AddHours(12));
            appointment.Subject = "Second Appointment";
            ultraCalendarInfo.Appointments.Add(appointment);
            appointment = new Appointment(testDate.AddHours(14), testDate.AddHours(18));
            appointment.Subject = "Second Appointment";
            ultraCalendarInfo.Appointments.Add(appointment);

            // The three appointments are added just above, so this count is above zero when the
            // check runs.
            if ( ultraDayView.CalendarInfo.Appointments.Count > 0)
            {
                ultraDayView.CalendarInfo.ActiveDay.Appointments[0].Selected = true;
            }
            else
            {
                // Select current time slot when no appointments exist.
                // Using WorkDay start time here.
                //
                DateTime day = ultraCalendarInfo.ActiveDay.Date;

                // Takes the hour of the work-day start for the active day's weekday. For a start
                // of 8:30, the range runs from 08:00:00 to 08:00:05 on that day.
                DateTime defaultDate = ultraDayView.CalendarInfo.DaysOfWeek[day.DayOfWeek].WorkDayStartTime;
                ultraDayView.SelectedTimeSlotRange.SetRange(day.AddHours(defaultDate.Hour), day.AddHours(defaultDate.Hour).AddSeconds(5));
            }

            // Registers with the owner only after the appointments and selection are in place.
            scheduleForm.DayViewForm = this;
        }

        void ultraDayView_KeyDown(object sender, KeyEventArgs e)
        {
            UltraDayView view = sender as UltraDayView;

            // Arrow-key moves between appointments apply only while the view is in its
            // text-editing state.
            if ((view.CurrentState & DayViewState.TextEditing) != 0)
            {
                // Takes the first selected appointment; its position in the full appointment list
                // is the index the arrow keys step from.
                Appointment selectedAppointment = ultraDayView.CalendarInfo.SelectedAppointments[0];
                int index = ultraDayView.CalendarInfo.Appointments.IndexOf(selectedAppointment);

                // With the 11–12 appointment selected, index is 1; Down makes it 2 and selects the
                // 14–18 one, and Up makes it 0.
                switch (e.KeyCode)
                {
                    case Keys.Up:
                        --index;
                        // At the first appointment Up does nothing.
                        if (0 <= index)
                        {
                            ultraDayView.CalendarInfo.ActiveDay.Appointments[index].Selected = true;
                            this.ultraDayView.EnsureTimeSlotVisible(ultraDayView.CalendarInfo.ActiveDay.Appointments[index].Start, false);
                            // The old appointment is deselected only after the new one has been
                            // selected and scrolled to.
                            selectedAppointment.Selected = false;
                        }
                        break;
                    case Keys.Down:
                        ++index;
                        // At the last appointment Down does nothing.
                        if (index < ultraDayView.CalendarInfo.ActiveDay.Appointments.Count)
                        {
                            ultraDayView.CalendarInfo.ActiveDay.Appointments[index].Selected = true;
                            // End is scrolled into view first and Start last, so for an
                            // appointment taller than the view its start stays visible.
                            this.ultraDayView.EnsureTimeSlotVisible(ultraDayView.CalendarInfo.ActiveDay.Appointments[index].End, false);
                            this.ultraDayView.EnsureTimeSlotVisible(ultraDayView.CalendarInfo.ActiveDay.Appointments[index].Start, false);
                            selectedAppointment.Selected = false;
                        }
                        break;
                }
            }
        }

        void ultraDayView_BeforePerformAction(object sender, BeforeDayViewPerformActionEventArgs e)
        {
            UltraDayView view = sender as UltraDayView;

            // While text editing, every built-in day-view action is cancelled.
            if ((view.CurrentState & DayViewState.TextEditing) != 0)
            {
                e.Cancel = true;
            }
        }

        void DayViewForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Clears the reference Load set, so the owner stops pointing at this form once it
            // closes.
            scheduleForm.DayViewForm = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The calendar info and look are created inside the components container, so Dispose
        /// releases them; the day view is a child control and is disposed with the form.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DayViewForm));
            this.ultraCalendarInfo = new UltraCalendarInfo(this.components);
            this.ultraCalendarLook = new UltraCalendarLook(this.components);
            this.ultraDayView = new UltraDayView();
            ((ISupportInitialize)(this.ultraDayView)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraCalendarInfo
            // 
            this.ultraCalendarInfo.DataBindingsForAppointments.BindingContextControl = this;
            this.ultraCalendarInfo.DataBindingsForOwners.BindingContextControl = this;
            // 
            // ultraCalendarLook
            // 
            this.ultraCalendarLook.ViewStyle = ViewStyle.Office2007;
            // 
            // ultraDayView
            // 
            this.ultraDayView.CalendarInfo = this.ultraCalendarInfo;
            this.ultraDayView.CalendarLook = this.ultraCalendarLook;
            this.ultraDayView.Dock = DockStyle.Fill;
            this.ultraDayView.Location = new Point(0, 0);
            this.ultraDayView.Name = "ultraDayView";
            this.ultraDayView.Size = new Size(526, 426);
            this.ultraDayView.TabIndex = 0;
            this.ultraDayView.Text = "Day View";
            this.ultraDayView.BeforePerformAction += new BeforeDayViewPerformActionEventHandler(this.ultraDayView_BeforePerformAction);
            this.ultraDayView.KeyDown += new KeyEventHandler(this.ultraDayView_KeyDown);
            // 
            // DayViewForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(526, 426);
            this.Controls.Add(this.ultraDayView);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DayViewForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Day View";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.DayViewForm_FormClosing);
            this.Load += new EventHandler(this.DayViewForm_Load);
            ((ISupportInitialize)(this.ultraDayView)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
