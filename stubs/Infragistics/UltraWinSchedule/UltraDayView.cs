// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinSchedule.UltraDayView): the
// hours of one day (the calendar info's first selected date, else its active day), drawn with the
// day's appointments as blocks from their start to their end.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
    /// <summary>
    /// The time slots of the selection, which the day view highlights.
    /// </summary>
    public class TimeSlotRange
    {
        private readonly Control view;

        internal TimeSlotRange(Control view)
        {
            this.view = view;
        }

        internal DateTime? Start { get; private set; }

        internal DateTime? End { get; private set; }

        public void SetRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
            view.Invalidate();
        }
    }

    /// <summary>
    /// All 24 hours are shown at once, so every time slot is always visible. A click selects the
    /// appointment under it, a double click opens the appointment dialog. Appointments are not
    /// edited in place, so the view is never in its text-editing state and performs no actions
    /// (BeforePerformAction is not raised). The look is kept only.
    /// </summary>
    public class UltraDayView : Control, ISupportInitialize
    {
        private UltraCalendarInfo calendarInfo;

        public UltraDayView()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = SystemColors.Window;
            SelectedTimeSlotRange = new TimeSlotRange(this);
        }

#pragma warning disable 67
        public event BeforeDayViewPerformActionEventHandler BeforePerformAction;
#pragma warning restore 67

        public UltraCalendarInfo CalendarInfo
        {
            get { return calendarInfo; }
            set
            {
                if (calendarInfo != null)
                {
                    calendarInfo.Changed -= CalendarInfo_Changed;
                }
                calendarInfo = value;
                if (calendarInfo != null)
                {
                    calendarInfo.Changed += CalendarInfo_Changed;
                }
                Invalidate();
            }
        }

        public UltraCalendarLook CalendarLook { get; set; }

        public DayViewState CurrentState
        {
            get { return DayViewState.None; }
        }

        public TimeSlotRange SelectedTimeSlotRange { get; private set; }

        private DateTime Date
        {
            get { return calendarInfo == null ? DateTime.Today : calendarInfo.SelectedDateRanges.First ?? calendarInfo.ActiveDay.Date; }
        }

        private int HeaderHeight
        {
            get { return Font.Height * 2; }
        }

        /// <summary>
        /// The 24 hours share the client height below the two-line header, so a 600-pixel-high view
        /// with a 16-pixel font gives (600 − 32) / 24 ≈ 23.7 pixels an hour; this stub never
        /// scrolls, unlike Infragistics' day view, which scrolls through time slots of a set
        /// interval.
        /// </summary>
        private float HourHeight
        {
            get { return (ClientSize.Height - HeaderHeight) / 24f; }
        }

        private int TimeWidth
        {
            get { return TextRenderer.MeasureText("12 PM", Font).Width + 8; }
        }

        /// <summary>
        /// Does nothing: all of the day's time slots are visible.
        /// </summary>
        public void EnsureTimeSlotVisible(DateTime dateTime, bool scrollToTop)
        {
        }

        void ISupportInitialize.BeginInit()
        {
            SuspendLayout();
        }

        void ISupportInitialize.EndInit()
        {
            ResumeLayout();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (calendarInfo != null)
            {
                Point point = PointToClient(MousePosition);
                Appointment appointment = AppointmentAt(point);
                DateTime start = Date.AddHours(Math.Max(0, Math.Min(23, (int)((point.Y - HeaderHeight) / HourHeight))));
                calendarInfo.DisplayAppointmentDialog(appointment ?? new Appointment(start, start.AddMinutes(30)), appointment != null, FindForm());
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
            // In this stub a click on empty time selects nothing, whereas Infragistics' day view
            // selects the clicked time slot; a click on an appointment replaces the whole
            // appointment selection with that one.
            Appointment appointment = calendarInfo == null ? null : AppointmentAt(e.Location);
            if (appointment != null)
            {
                calendarInfo.SelectedAppointments.Clear();
                calendarInfo.SelectedAppointments.Add(appointment);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DateTimeFormatInfo format = DateTimeFormatInfo.CurrentInfo;
            int header = HeaderHeight;
            float hour = HourHeight;
            int timeWidth = TimeWidth;
            e.Graphics.FillRectangle(SystemBrushes.Control, 0, 0, ClientSize.Width, header);
            TextRenderer.DrawText(e.Graphics, Date.ToString("D", format), Font, new Rectangle(0, 0, ClientSize.Width, header), ForeColor);
            if (SelectedTimeSlotRange.Start != null && SelectedTimeSlotRange.Start.Value.Date == Date)
            {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, timeWidth, header + (float)(SelectedTimeSlotRange.Start.Value - Date).TotalHours * hour,
                    ClientSize.Width - timeWidth, Math.Max(2f, (float)(SelectedTimeSlotRange.End.Value - SelectedTimeSlotRange.Start.Value).TotalHours * hour));
            }
            for (int i = 0; i < 24; i++)
            {
                int top = (int)(header + i * hour);
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, top, ClientSize.Width, top);
                TextRenderer.DrawText(e.Graphics, Date.AddHours(i).ToString("h tt", format), Font, new Rectangle(0, top, timeWidth, (int)hour), SystemColors.GrayText,
                    TextFormatFlags.Right | TextFormatFlags.Top);
            }
            if (calendarInfo == null)
            {
                return;
            }
            foreach (Appointment appointment in calendarInfo.GetDay(Date).Appointments)
            {
                Rectangle bounds = BlockOf(appointment);
                e.Graphics.FillRectangle(appointment.Selected ? SystemBrushes.Highlight : Brushes.AliceBlue, bounds);
                e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, bounds);
                TextRenderer.DrawText(e.Graphics, appointment.Subject, Font, bounds, appointment.Selected ? SystemColors.HighlightText : ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.Top | TextFormatFlags.EndEllipsis);
            }
        }

        private Appointment AppointmentAt(Point point)
        {
            return calendarInfo.GetDay(Date).Appointments.LastOrDefault(a => BlockOf(a).Contains(point));
        }

        /// <summary>
        /// An appointment's block: from its start to its end within the day, at least a line high.
        /// </summary>
        private Rectangle BlockOf(Appointment appointment)
        {
            double start = Math.Max(0, (appointment.StartDateTime - Date).TotalHours);
            double end = Math.Min(24, (appointment.EndDateTime - Date).TotalHours);
            int top = (int)(HeaderHeight + start * HourHeight);
            int height = Math.Max(Font.Height + 2, (int)((end - start) * HourHeight));
            return new Rectangle(TimeWidth + 2, top, ClientSize.Width - TimeWidth - 6, height);
        }

        private void CalendarInfo_Changed(object sender, EventArgs e)
        {
            Invalidate();
        }
    }
}
