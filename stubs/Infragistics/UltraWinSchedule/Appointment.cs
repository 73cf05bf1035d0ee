// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinSchedule): appointments,
// the calendar info's collections of them, and the events that the calendar info and its views raise.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Infragistics.Win.UltraWinSchedule
{
    public delegate void AppointmentEventHandler(object sender, AppointmentEventArgs e);

    public delegate void CancelableAppointmentEventHandler(object sender, CancelableAppointmentEventArgs e);

    public delegate void DisplayAppointmentDialogEventHandler(object sender, DisplayAppointmentDialogEventArgs e);

    public delegate void ValidateAppointmentEventHandler(object sender, ValidateAppointmentEventArgs e);

    public delegate void BeforeRecurringAppointmentDeletedEventHandler(object sender, BeforeRecurringAppointmentDeletedEventArgs e);

    public delegate void MoreActivityIndicatorClickedEventHandler(object sender, MoreActivityIndicatorClickedEventArgs e);

    public delegate void BeforeDayViewPerformActionEventHandler(object sender, BeforeDayViewPerformActionEventArgs e);

    public class AppointmentEventArgs : EventArgs
    {
        public AppointmentEventArgs(Appointment appointment) { Appointment = appointment; }

        public Appointment Appointment { get; private set; }
    }

    public class CancelableAppointmentEventArgs : CancelEventArgs
    {
        public CancelableAppointmentEventArgs(Appointment appointment) { Appointment = appointment; }

        public Appointment Appointment { get; private set; }
    }

    public class DisplayAppointmentDialogEventArgs : CancelEventArgs
    {
        public DisplayAppointmentDialogEventArgs(Appointment appointment, bool isExistingAppointment)
        {
            Appointment = appointment;
            IsExistingAppointment = isExistingAppointment;
        }

        public Appointment Appointment { get; private set; }

        /// <summary>
        /// False for a new appointment, which the dialog adds to the calendar info when saved.
        /// </summary>
        public bool IsExistingAppointment { get; private set; }
    }

    /// <summary>
    /// Raised when the appointment dialog saves: the appointment holds the dialog's values. A
    /// handler may refuse them (SaveChanges), keep the dialog open (CloseDialog) and tell why (Message).
    /// </summary>
    public class ValidateAppointmentEventArgs : EventArgs
    {
        public ValidateAppointmentEventArgs(Appointment appointment)
        {
            Appointment = appointment;
            SaveChanges = true;
            CloseDialog = true;
        }

        public Appointment Appointment { get; private set; }

        public bool CloseDialog { get; set; }

        public string Message { get; set; }

        public bool SaveChanges { get; set; }
    }

    public class BeforeRecurringAppointmentDeletedEventArgs : CancelEventArgs
    {
        public RecurrenceEditType RecurrenceEditType { get; set; }
    }

    public class MoreActivityIndicatorClickedEventArgs : EventArgs
    {
    }

    public class BeforeDayViewPerformActionEventArgs : CancelEventArgs
    {
    }

    /// <summary>
    /// An appointment from a start to an end. Save writes it to a stream (its times, subject,
    /// description, all-day flag, DataKey and Tag, which must then be serializable) and FromBytes
    /// reads it back, so that it can be kept in a byte column.
    /// </summary>
    public class Appointment
    {
        public Appointment(DateTime startDateTime, DateTime endDateTime)
        {
            StartDateTime = startDateTime;
            EndDateTime = endDateTime;
            Subject = string.Empty;
        }

        public bool AllDayEvent { get; set; }

        /// <summary>
        /// A key of the appointment in outside data.
        /// </summary>
        public object DataKey { get; set; }

        public string Description { get; set; }

        public DateTime End
        {
            get { return EndDateTime; }
        }

        public DateTime EndDateTime { get; set; }

        /// <summary>
        /// An occurrence of a recurring appointment that differs from it; this stand-in keeps no
        /// recurrences, so none is.
        /// </summary>
        public bool IsVariance
        {
            get { return false; }
        }

        /// <summary>
        /// Whether it is among its calendar info's SelectedAppointments.
        /// </summary>
        public bool Selected
        {
            get { return CalendarInfo != null && CalendarInfo.SelectedAppointments.Contains(this); }
            set
            {
                if (CalendarInfo != null && value != Selected)
                {
                    if (value)
                    {
                        CalendarInfo.SelectedAppointments.Add(this);
                    }
                    else
                    {
                        CalendarInfo.SelectedAppointments.Remove(this);
                    }
                }
            }
        }

        public DateTime Start
        {
            get { return StartDateTime; }
        }

        public DateTime StartDateTime { get; set; }

        public string Subject { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// The calendar info whose Appointments hold it.
        /// </summary>
        internal UltraCalendarInfo CalendarInfo { get; set; }

        public static Appointment FromBytes(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                var values = (object[])new BinaryFormatter().Deserialize(stream);
                return new Appointment((DateTime)values[0], (DateTime)values[1])
                {
                    Subject = (string)values[2],
                    Description = (string)values[3],
                    AllDayEvent = (bool)values[4],
                    DataKey = values[5],
                    Tag = values[6],
                };
            }
        }

        public void Save(Stream stream)
        {
            new BinaryFormatter().Serialize(stream, new object[] { StartDateTime, EndDateTime, Subject, Description, AllDayEvent, DataKey, Tag });
        }
    }

    /// <summary>
    /// The calendar info's appointments. Adding raises AfterAppointmentAdded; removing raises
    /// BeforeAppointmentRemoved (which may cancel) and AfterAppointmentRemoved. Enumerating goes
    /// over the appointments as they were when it began.
    /// </summary>
    public class AppointmentsCollection : IEnumerable<Appointment>
    {
        private readonly List<Appointment> appointments = new List<Appointment>();
        private readonly UltraCalendarInfo calendarInfo;

        internal AppointmentsCollection(UltraCalendarInfo calendarInfo)
        {
            this.calendarInfo = calendarInfo;
        }

        public int Count
        {
            get { return appointments.Count; }
        }

        public void Add(Appointment appointment)
        {
            appointments.Add(appointment);
            appointment.CalendarInfo = calendarInfo;
            calendarInfo.OnAppointmentAdded(appointment);
        }

        public IEnumerator<Appointment> GetEnumerator()
        {
            return appointments.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(Appointment appointment)
        {
            return appointments.IndexOf(appointment);
        }

        public void Remove(Appointment appointment)
        {
            if (appointments.Contains(appointment) && calendarInfo.OnAppointmentRemoving(appointment))
            {
                appointments.Remove(appointment);
                appointment.Selected = false;
                appointment.CalendarInfo = null;
                calendarInfo.OnAppointmentRemoved();
            }
        }
    }

    /// <summary>
    /// Some of the calendar info's appointments (a day's, in the order of their start).
    /// </summary>
    public class AppointmentsSubsetCollection : IEnumerable<Appointment>
    {
        private readonly List<Appointment> appointments;

        internal AppointmentsSubsetCollection(IEnumerable<Appointment> appointments)
        {
            this.appointments = appointments.ToList();
        }

        public int Count
        {
            get { return appointments.Count; }
        }

        public Appointment this[int index]
        {
            get { return appointments[index]; }
        }

        public IEnumerator<Appointment> GetEnumerator()
        {
            return appointments.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The selected appointments, which the views highlight.
    /// </summary>
    public class SelectedAppointmentsCollection : IEnumerable<Appointment>
    {
        private readonly List<Appointment> appointments = new List<Appointment>();
        private readonly UltraCalendarInfo calendarInfo;

        internal SelectedAppointmentsCollection(UltraCalendarInfo calendarInfo)
        {
            this.calendarInfo = calendarInfo;
        }

        public int Count
        {
            get { return appointments.Count; }
        }

        public Appointment this[int index]
        {
            get { return appointments[index]; }
        }

        public void Add(Appointment appointment)
        {
            if (!appointments.Contains(appointment))
            {
                appointments.Add(appointment);
                calendarInfo.OnChanged();
            }
        }

        public void Clear()
        {
            appointments.Clear();
            calendarInfo.OnChanged();
        }

        public IEnumerator<Appointment> GetEnumerator()
        {
            return appointments.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal bool Contains(Appointment appointment)
        {
            return appointments.Contains(appointment);
        }

        internal void Remove(Appointment appointment)
        {
            appointments.Remove(appointment);
            calendarInfo.OnChanged();
        }
    }
}
