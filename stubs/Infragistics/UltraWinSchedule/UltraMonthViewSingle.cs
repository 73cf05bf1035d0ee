// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinSchedule.UltraMonthViewSingle):
// the weeks of the active day's month, drawn as a grid of days with their appointments (Mono's
// MonthCalendar draws no days).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
    /// <summary>
    /// A click selects the day (the calendar info's active day) and the appointment under it, a
    /// double click opens the appointment dialog for it (or for a new appointment on the day), the
    /// Delete key removes the selected appointments, and a day with more appointments than fit
    /// shows an arrow that raises MoreActivityIndicatorClicked. Look and click-to-add settings are
    /// kept only.
    /// </summary>
    public class UltraMonthViewSingle : Control, ISupportInitialize
    {
        private UltraCalendarInfo calendarInfo;

        public UltraMonthViewSingle()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = SystemColors.Window;
        }

        public event MoreActivityIndicatorClickedEventHandler MoreActivityIndicatorClicked;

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

        public DefaultableBoolean ShowClickToAddIndicator { get; set; }

        /// <summary>
        /// AMPM shows the appointments' times as 9:00AM; Default in the culture's short time.
        /// </summary>
        public TimeDisplayStyleEnum TimeDisplayStyle { get; set; }

        private DateTime FirstDate
        {
            get
            {
                DateTime month = Month;
                return month.AddDays(-(((int)month.DayOfWeek - (int)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek + 7) % 7));
            }
        }

        private int HeaderHeight
        {
            get { return Font.Height * 2; }
        }

        private int LineHeight
        {
            get { return Font.Height + 2; }
        }

        private DateTime Month
        {
            get
            {
                DateTime day = calendarInfo == null ? DateTime.Today : calendarInfo.ActiveDay.Date;
                return new DateTime(day.Year, day.Month, 1);
            }
        }

        /// <summary>
        /// The appointment whose line is at the point, or null.
        /// </summary>
        public Appointment GetAppointmentFromPoint(int x, int y)
        {
            int cell = CellAt(x, y);
            if (cell < 0 || calendarInfo == null)
            {
                return null;
            }
            Rectangle bounds = CellBounds(cell);
            int line = (y - bounds.Top - LineHeight) / LineHeight;
            AppointmentsSubsetCollection appointments = calendarInfo.GetDay(FirstDate.AddDays(cell)).Appointments;
            return y >= bounds.Top + LineHeight && line < Math.Min(appointments.Count, Lines(bounds)) ? appointments[line] : null;
        }

        /// <summary>
        /// The day at the point, or null outside the days.
        /// </summary>
        public Day GetDayFromPoint(int x, int y)
        {
            int cell = CellAt(x, y);
            return cell < 0 || calendarInfo == null ? null : calendarInfo.GetDay(FirstDate.AddDays(cell));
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
            Point point = PointToClient(MousePosition);
            Day day = GetDayFromPoint(point.X, point.Y);
            if (day != null)
            {
                Appointment appointment = GetAppointmentFromPoint(point.X, point.Y);
                DateTime start = day.Date.AddHours(DateTime.Now.Hour + 1);
                calendarInfo.DisplayAppointmentDialog(appointment ?? new Appointment(start, start.AddMinutes(30)), appointment != null, FindForm());
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Delete && calendarInfo != null)
            {
                foreach (Appointment appointment in calendarInfo.SelectedAppointments)
                {
                    calendarInfo.Appointments.Remove(appointment);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
            int cell = CellAt(e.X, e.Y);
            if (cell < 0 || calendarInfo == null)
            {
                return;
            }
            if (MoreIndicator(CellBounds(cell)).Contains(e.Location) && calendarInfo.GetDay(FirstDate.AddDays(cell)).Appointments.Count > Lines(CellBounds(cell)))
            {
                MoreActivityIndicatorClicked?.Invoke(this, new MoreActivityIndicatorClickedEventArgs());
                return;
            }
            Appointment appointment = GetAppointmentFromPoint(e.X, e.Y);
            if (appointment != null && !appointment.Selected)
            {
                calendarInfo.SelectedAppointments.Clear();
                calendarInfo.SelectedAppointments.Add(appointment);
            }
            else if (appointment == null && calendarInfo.SelectedAppointments.Count > 0)
            {
                calendarInfo.SelectedAppointments.Clear();
            }
            if (calendarInfo.ActiveDay.Date != FirstDate.AddDays(cell))
            {
                calendarInfo.ActiveDay = calendarInfo.GetDay(FirstDate.AddDays(cell));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DateTimeFormatInfo format = DateTimeFormatInfo.CurrentInfo;
            DateTime today = DateTime.Today;
            DateTime month = Month;
            DateTime first = FirstDate;
            int header = HeaderHeight;
            float width = ClientSize.Width / 7f;
            string timeFormat = TimeDisplayStyle == TimeDisplayStyleEnum.AMPM ? "h:mmtt" : format.ShortTimePattern;
            using (var bold = new Font(Font, FontStyle.Bold))
            {
                e.Graphics.FillRectangle(SystemBrushes.Control, 0, 0, ClientSize.Width, header);
                TextRenderer.DrawText(e.Graphics, month.ToString("Y", format), bold, new Rectangle(0, 0, ClientSize.Width, header), ForeColor);
                for (int day = 0; day < 7; day++)
                {
                    var bounds = new Rectangle((int)(day * width), header, (int)width, header);
                    TextRenderer.DrawText(e.Graphics, format.GetDayName((DayOfWeek)(((int)format.FirstDayOfWeek + day) % 7)), Font, bounds, ForeColor);
                }
                for (int cell = 0; cell < 42; cell++)
                {
                    DateTime date = first.AddDays(cell);
                    Rectangle bounds = CellBounds(cell);
                    if (calendarInfo != null && calendarInfo.ActiveDay.Date == date)
                    {
                        e.Graphics.FillRectangle(Brushes.LightYellow, bounds);
                    }
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds);
                    TextRenderer.DrawText(e.Graphics, date.Day.ToString(), date == today ? bold : Font, bounds,
                        date.Month == month.Month ? ForeColor : SystemColors.GrayText, TextFormatFlags.Left | TextFormatFlags.Top);
                    if (calendarInfo == null)
                    {
                        continue;
                    }
                    AppointmentsSubsetCollection appointments = calendarInfo.GetDay(date).Appointments;
                    int lines = Lines(bounds);
                    for (int line = 0; line < Math.Min(appointments.Count, lines); line++)
                    {
                        Appointment appointment = appointments[line];
                        var lineBounds = new Rectangle(bounds.Left + 2, bounds.Top + LineHeight * (line + 1), bounds.Width - 4, LineHeight - 1);
                        e.Graphics.FillRectangle(appointment.Selected ? SystemBrushes.Highlight : Brushes.AliceBlue, lineBounds);
                        string text = (appointment.AllDayEvent ? string.Empty : appointment.StartDateTime.ToString(timeFormat, format) + " ") + appointment.Subject;
                        TextRenderer.DrawText(e.Graphics, text, Font, lineBounds, appointment.Selected ? SystemColors.HighlightText : ForeColor,
                            TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    }
                    if (appointments.Count > lines)
                    {
                        Rectangle more = MoreIndicator(bounds);
                        e.Graphics.FillPolygon(SystemBrushes.ControlDarkDark, new[] { new Point(more.Left, more.Top), new Point(more.Right, more.Top), new Point(more.Left + more.Width / 2, more.Bottom) });
                    }
                }
            }
        }

        private void CalendarInfo_Changed(object sender, EventArgs e)
        {
            Invalidate();
        }

        private int CellAt(int x, int y)
        {
            int top = HeaderHeight * 2;
            if (x < 0 || y < top || x >= ClientSize.Width || y >= ClientSize.Height)
            {
                return -1;
            }
            int cell = (y - top) * 6 / Math.Max(1, ClientSize.Height - top) * 7 + x * 7 / ClientSize.Width;
            return cell < 42 ? cell : -1;
        }

        private Rectangle CellBounds(int cell)
        {
            int top = HeaderHeight * 2;
            float width = ClientSize.Width / 7f;
            float height = (ClientSize.Height - top) / 6f;
            return new Rectangle((int)(cell % 7 * width), (int)(top + cell / 7 * height), (int)width, (int)height);
        }

        /// <summary>
        /// The number of appointment lines below the day's number.
        /// </summary>
        private int Lines(Rectangle bounds)
        {
            return Math.Max(0, (bounds.Height - LineHeight - 4) / LineHeight);
        }

        private static Rectangle MoreIndicator(Rectangle bounds)
        {
            return new Rectangle(bounds.Right - 12, bounds.Bottom - 8, 9, 5);
        }
    }
}
