// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinSchedule): the calendar
// information that the month and day views show (its appointments, active day, selections and the
// events of adding, removing and editing appointments), its days, and the calendar look.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
    [Flags]
    public enum DayViewState { None = 0, TextEditing = 1 }

    public enum RecurrenceEditType { Series, Occurrence }

    public enum SelectType { Default, Single }

    public enum TimeDisplayStyleEnum { Default, AMPM }

    public enum ViewStyle { Default, Office2007 }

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

    /// <summary>
    /// The control whose binding context owners are read through; kept only.
    /// </summary>
    public class OwnersDataBinding
    {
        public Control BindingContextControl { get; set; }
    }

    /// <summary>
    /// The look of the views; kept only.
    /// </summary>
    public class UltraCalendarLook : Component
    {
        public UltraCalendarLook(IContainer container)
        {
            container.Add(this);
        }

        public ViewStyle ViewStyle { get; set; }
    }

    /// <summary>
    /// A day of the calendar info: its date, its appointments and whether it is selected.
    /// </summary>
    public class Day
    {
        private readonly UltraCalendarInfo calendarInfo;

        internal Day(UltraCalendarInfo calendarInfo, DateTime date)
        {
            this.calendarInfo = calendarInfo;
            Date = date.Date;
        }

        /// <summary>
        /// The appointments that fall on the day, in the order of their start.
        /// </summary>
        public AppointmentsSubsetCollection Appointments
        {
            get
            {
                DateTime next = Date.AddDays(1);
                return new AppointmentsSubsetCollection(calendarInfo.Appointments
                    .Where(a => a.StartDateTime < next && (a.EndDateTime > Date || a.StartDateTime >= Date)).OrderBy(a => a.StartDateTime));
            }
        }

        public DateTime Date { get; private set; }

        public bool Selected
        {
            get { return calendarInfo.SelectedDateRanges.Contains(Date); }
            set
            {
                if (value)
                {
                    calendarInfo.SelectedDateRanges.Add(Date);
                }
                else
                {
                    calendarInfo.SelectedDateRanges.Remove(Date);
                }
            }
        }
    }

    /// <summary>
    /// The settings of a day of the week: the work day starts at 8 AM.
    /// </summary>
    public class DayOfWeekSettings
    {
        public DateTime WorkDayStartTime { get; } = DateTime.MinValue.AddHours(8);
    }

    public class DaysOfWeekCollection
    {
        private readonly DayOfWeekSettings[] days = Enumerable.Range(0, 7).Select(i => new DayOfWeekSettings()).ToArray();

        public DayOfWeekSettings this[System.DayOfWeek dayOfWeek]
        {
            get { return days[(int)dayOfWeek]; }
        }
    }

    /// <summary>
    /// The selected dates; the day view shows the first.
    /// </summary>
    public class SelectedDateRangesCollection
    {
        private readonly List<DateTime> dates = new List<DateTime>();
        private readonly UltraCalendarInfo calendarInfo;

        internal SelectedDateRangesCollection(UltraCalendarInfo calendarInfo)
        {
            this.calendarInfo = calendarInfo;
        }

        public void Add(DateTime date)
        {
            if (!dates.Contains(date.Date))
            {
                dates.Add(date.Date);
                calendarInfo.OnChanged();
            }
        }

        public void Clear()
        {
            dates.Clear();
            calendarInfo.OnChanged();
        }

        internal DateTime? First
        {
            get { return dates.Count == 0 ? (DateTime?)null : dates[0]; }
        }

        internal bool Contains(DateTime date)
        {
            return dates.Contains(date.Date);
        }

        internal void Remove(DateTime date)
        {
            dates.Remove(date.Date);
            calendarInfo.OnChanged();
        }
    }

    /// <summary>
    /// The appointments and the state that the views share. The selection types, recurrence and
    /// action settings and the data bindings are kept only (appointments are added in code or
    /// through the appointment dialog, never read from bound items, and none recurs).
    /// </summary>
    public class UltraCalendarInfo : Component
    {
        private Day activeDay;

        public UltraCalendarInfo()
        {
            Appointments = new AppointmentsCollection(this);
            DataBindingsForAppointments = new AppointmentsDataBinding();
            DataBindingsForOwners = new OwnersDataBinding();
            DaysOfWeek = new DaysOfWeekCollection();
            SelectedAppointments = new SelectedAppointmentsCollection(this);
            SelectedDateRanges = new SelectedDateRangesCollection(this);
            AllowAllDayEvents = true;
        }

        public UltraCalendarInfo(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public event AppointmentEventHandler AfterAppointmentAdded;

        public event EventHandler AfterAppointmentRemoved;

        /// <summary>
        /// Raised when an appointment dialog that a view opened has closed.
        /// </summary>
        public event AppointmentEventHandler AfterCloseAppointmentDialog;

        public event CancelableAppointmentEventHandler BeforeAppointmentRemoved;

        /// <summary>
        /// Raised before a view opens the appointment dialog (double click); cancelling stops it.
        /// </summary>
        public event DisplayAppointmentDialogEventHandler BeforeDisplayAppointmentDialog;

#pragma warning disable 67
        /// <summary>
        /// Raised before an occurrence of a recurring appointment is deleted; none recurs here.
        /// </summary>
        public event BeforeRecurringAppointmentDeletedEventHandler BeforeRecurringAppointmentDeleted;
#pragma warning restore 67

        public event ValidateAppointmentEventHandler ValidateAppointment;

        /// <summary>
        /// The day that the views are on (today at first); the month view shows its month.
        /// </summary>
        public Day ActiveDay
        {
            get { return activeDay ?? (activeDay = new Day(this, DateTime.Today)); }
            set
            {
                activeDay = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Whether the appointment dialog offers the all-day check box.
        /// </summary>
        public bool AllowAllDayEvents { get; set; }

        public bool AllowRecurringAppointments { get; set; }

        public SelectType AlternateSelectTypeDay { get; set; }

        public bool AppointmentActionsEnabled { get; set; }

        public AppointmentsCollection Appointments { get; private set; }

        public AppointmentsDataBinding DataBindingsForAppointments { get; private set; }

        public OwnersDataBinding DataBindingsForOwners { get; private set; }

        public DaysOfWeekCollection DaysOfWeek { get; private set; }

        public SelectedAppointmentsCollection SelectedAppointments { get; private set; }

        public SelectedDateRangesCollection SelectedDateRanges { get; private set; }

        public SelectType SelectTypeActivity { get; set; }

        public SelectType SelectTypeDay { get; set; }

        /// <summary>
        /// Raised when what the views show has changed.
        /// </summary>
        internal event EventHandler Changed;

        /// <summary>
        /// BeforeDisplayAppointmentDialog, then (unless cancelled) the dialog and
        /// AfterCloseAppointmentDialog.
        /// </summary>
        internal void DisplayAppointmentDialog(Appointment appointment, bool isExistingAppointment, IWin32Window owner)
        {
            var args = new DisplayAppointmentDialogEventArgs(appointment, isExistingAppointment);
            BeforeDisplayAppointmentDialog?.Invoke(this, args);
            if (!args.Cancel)
            {
                using (var dialog = new AppointmentDialog(this, appointment, isExistingAppointment))
                {
                    dialog.ShowDialog(owner);
                }
                AfterCloseAppointmentDialog?.Invoke(this, new AppointmentEventArgs(appointment));
            }
        }

        internal Day GetDay(DateTime date)
        {
            return new Day(this, date);
        }

        internal void OnAppointmentAdded(Appointment appointment)
        {
            AfterAppointmentAdded?.Invoke(this, new AppointmentEventArgs(appointment));
            OnChanged();
        }

        internal bool OnAppointmentRemoving(Appointment appointment)
        {
            var args = new CancelableAppointmentEventArgs(appointment);
            BeforeAppointmentRemoved?.Invoke(this, args);
            return !args.Cancel;
        }

        internal void OnAppointmentRemoved()
        {
            AfterAppointmentRemoved?.Invoke(this, EventArgs.Empty);
            OnChanged();
        }

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        internal void OnValidateAppointment(ValidateAppointmentEventArgs e)
        {
            ValidateAppointment?.Invoke(this, e);
        }
    }
}
