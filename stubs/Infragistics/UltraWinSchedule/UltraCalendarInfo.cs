// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinSchedule): the calendar
// information that a month view shows, and the month view over a MonthCalendar.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
    public delegate void AppointmentEventHandler(object sender, AppointmentEventArgs e);

    public class AppointmentEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Which properties of the bound items give an appointment's subject, description, times and
    /// reminder, and the control whose binding context the items are read through.
    /// </summary>
    public class AppointmentsDataBinding
    {
        public string AllDayEventMember { get; set; }

        public Control BindingContextControl { get; set; }

        public string DescriptionMember { get; set; }

        public string EndDateTimeMember { get; set; }

        public string ReminderEnabledMember { get; set; }

        public string ReminderIntervalMember { get; set; }

        public string StartDateTimeMember { get; set; }

        public string SubjectMember { get; set; }
    }

    public class UltraCalendarInfo : Component
    {
        public UltraCalendarInfo(IContainer container)
        {
            container.Add(this);
            DataBindingsForAppointments = new AppointmentsDataBinding();
        }

#pragma warning disable 67
        /// <summary>
        /// Raised when an appointment's dialog has closed; this stand-in opens none.
        /// </summary>
        public event AppointmentEventHandler AfterCloseAppointmentDialog;
#pragma warning restore 67

        public AppointmentsDataBinding DataBindingsForAppointments { get; private set; }
    }

    public class UltraMonthViewSingle : MonthCalendar, ISupportInitialize
    {
        public UltraCalendarInfo CalendarInfo { get; set; }

        void ISupportInitialize.BeginInit()
        {
            SuspendLayout();
        }

        void ISupportInitialize.EndInit()
        {
            ResumeLayout();
        }
    }
}
