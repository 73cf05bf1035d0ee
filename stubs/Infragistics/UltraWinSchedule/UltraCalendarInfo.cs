// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinSchedule): the calendar
// information that a month view shows, and the month view.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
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

    /// <summary>
    /// The weeks of the current month, drawn as a grid of days (Mono's MonthCalendar draws no days).
    /// </summary>
    public class UltraMonthViewSingle : Control, ISupportInitialize
    {
        public UltraMonthViewSingle()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = SystemColors.Window;
        }

        public UltraCalendarInfo CalendarInfo { get; set; }

        void ISupportInitialize.BeginInit()
        {
            SuspendLayout();
        }

        void ISupportInitialize.EndInit()
        {
            ResumeLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DateTimeFormatInfo format = DateTimeFormatInfo.CurrentInfo;
            DateTime today = DateTime.Today;
            var month = new DateTime(today.Year, today.Month, 1);
            DateTime first = month.AddDays(-(((int)month.DayOfWeek - (int)format.FirstDayOfWeek + 7) % 7));
            int header = Font.Height * 2;
            float width = ClientSize.Width / 7f;
            float height = (ClientSize.Height - header * 2) / 6f;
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
                    var bounds = new Rectangle((int)(cell % 7 * width), (int)(header * 2 + cell / 7 * height), (int)width, (int)height);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds);
                    TextRenderer.DrawText(e.Graphics, date.Day.ToString(), date == today ? bold : Font, bounds,
                        date.Month == month.Month ? ForeColor : SystemColors.GrayText, TextFormatFlags.Left | TextFormatFlags.Top);
                }
            }
        }
    }
}
