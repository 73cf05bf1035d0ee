// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinSchedule.AppointmentDialog):
// a small dialog that edits an appointment's subject, start, end, all-day flag and description and
// saves them to it on OK, adding a new appointment to the calendar info.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
    /// <summary>
    /// Its controls are named so that a derived dialog can find and hide them:
    /// AppointmentDialog_Fill_Panel > grpMain > pnlStandard > pnlSubjectLocation (txtSubject),
    /// pnlStartEndTime (dtpStartDate, cboStartTime, chkAllDayEvent, lblEndTime, cboEndTime),
    /// pnlReminderInfo (chkReminder, kept only) and tabDescAction (txtDescription); OK and Cancel
    /// are below. OK raises the calendar info's ValidateAppointment with the appointment holding
    /// the dialog's values; refused values are put back.
    /// </summary>
    public class AppointmentDialog : Form
    {
        private readonly Appointment appointment;
        private readonly UltraCalendarInfo calendarInfo;
        private readonly bool isExistingAppointment;
        private readonly CheckBox chkAllDayEvent = new CheckBox { Name = "chkAllDayEvent", Text = "All day event", Location = new Point(310, 5), AutoSize = true };
        private readonly DateTimePicker cboEndTime = new DateTimePicker { Name = "cboEndTime", Location = new Point(90, 31), Width = 200, Format = DateTimePickerFormat.Custom };
        private readonly DateTimePicker cboStartTime = new DateTimePicker { Name = "cboStartTime", Location = new Point(205, 3), Width = 95, Format = DateTimePickerFormat.Custom, ShowUpDown = true };
        private readonly DateTimePicker dtpStartDate = new DateTimePicker { Name = "dtpStartDate", Location = new Point(90, 3), Width = 110, Format = DateTimePickerFormat.Short };
        private readonly TextBox txtDescription = new TextBox { Name = "txtDescription", Dock = DockStyle.Fill, Multiline = true };
        private readonly TextBox txtSubject = new TextBox { Name = "txtSubject", Location = new Point(90, 5), Width = 320 };

        public AppointmentDialog(UltraCalendarInfo calendarInfo, Appointment appointment, bool isExistingAppointment)
        {
            this.calendarInfo = calendarInfo;
            this.appointment = appointment;
            this.isExistingAppointment = isExistingAppointment;
            Text = (string.IsNullOrEmpty(appointment.Subject) ? "Untitled" : appointment.Subject) + " - Appointment";
            ClientSize = new Size(440, 300);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;

            cboStartTime.CustomFormat = CultureTime("h:mm tt");
            cboEndTime.CustomFormat = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " + CultureTime("h:mm tt");
            txtSubject.Text = appointment.Subject;
            dtpStartDate.Value = appointment.StartDateTime.Date;
            cboStartTime.Value = appointment.StartDateTime;
            cboEndTime.Value = appointment.EndDateTime;
            chkAllDayEvent.Checked = appointment.AllDayEvent;
            chkAllDayEvent.Visible = calendarInfo.AllowAllDayEvents;
            txtDescription.Text = appointment.Description;

            var pnlSubjectLocation = new Panel { Name = "pnlSubjectLocation", Dock = DockStyle.Top, Height = 30 };
            pnlSubjectLocation.Controls.Add(new Label { Text = "Subject:", Location = new Point(8, 8), AutoSize = true });
            pnlSubjectLocation.Controls.Add(txtSubject);
            var pnlStartEndTime = new Panel { Name = "pnlStartEndTime", Dock = DockStyle.Top, Height = 58 };
            pnlStartEndTime.Controls.Add(new Label { Name = "lblStartTime", Text = "Start time:", Location = new Point(8, 6), AutoSize = true });
            pnlStartEndTime.Controls.AddRange(new Control[] { dtpStartDate, cboStartTime, chkAllDayEvent, cboEndTime });
            pnlStartEndTime.Controls.Add(new Label { Name = "lblEndTime", Text = "End time:", Location = new Point(8, 34), AutoSize = true });
            var pnlReminderInfo = new Panel { Name = "pnlReminderInfo", Dock = DockStyle.Top, Height = 28 };
            pnlReminderInfo.Controls.Add(new CheckBox { Name = "chkReminder", Text = "Reminder", Location = new Point(8, 4), AutoSize = true });
            var tabDescAction = new TabControl { Name = "tabDescAction", Dock = DockStyle.Fill };
            tabDescAction.TabPages.Add("Description");
            tabDescAction.TabPages[0].Controls.Add(txtDescription);

            var pnlStandard = new Panel { Name = "pnlStandard", Dock = DockStyle.Fill };
            // Docked controls are laid out from the last added: the subject at the top, the description filling the rest.
            pnlStandard.Controls.AddRange(new Control[] { tabDescAction, pnlReminderInfo, pnlStartEndTime, pnlSubjectLocation });
            var grpMain = new Panel { Name = "grpMain", Dock = DockStyle.Fill };
            grpMain.Controls.Add(pnlStandard);
            var fillPanel = new Panel { Name = "AppointmentDialog_Fill_Panel", Dock = DockStyle.Fill };
            fillPanel.Controls.Add(grpMain);

            var ok = new Button { Name = "btnOK", Text = "OK", Anchor = AnchorStyles.Top | AnchorStyles.Right, Location = new Point(278, 6) };
            var cancel = new Button { Name = "btnCancel", Text = "Cancel", Anchor = AnchorStyles.Top | AnchorStyles.Right, Location = new Point(358, 6), DialogResult = DialogResult.Cancel };
            ok.Click += Ok_Click;
            var buttons = new Panel { Name = "pnlButtons", Dock = DockStyle.Bottom, Size = new Size(440, 36) };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            Controls.Add(fillPanel);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The pattern with the culture's AM designator, or 24 hours where the culture has none.
        /// </summary>
        private static string CultureTime(string pattern)
        {
            return string.IsNullOrEmpty(System.Globalization.DateTimeFormatInfo.CurrentInfo.AMDesignator) ? "HH:mm" : pattern;
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            DateTime start = appointment.StartDateTime;
            DateTime end = appointment.EndDateTime;
            string subject = appointment.Subject;
            string description = appointment.Description;
            bool allDayEvent = appointment.AllDayEvent;

            appointment.StartDateTime = dtpStartDate.Value.Date + cboStartTime.Value.TimeOfDay;
            appointment.EndDateTime = cboEndTime.Value < appointment.StartDateTime ? appointment.StartDateTime : cboEndTime.Value;
            appointment.Subject = txtSubject.Text;
            appointment.Description = txtDescription.Text;
            appointment.AllDayEvent = chkAllDayEvent.Checked;
            var args = new ValidateAppointmentEventArgs(appointment);
            calendarInfo.OnValidateAppointment(args);
            if (!args.SaveChanges)
            {
                appointment.StartDateTime = start;
                appointment.EndDateTime = end;
                appointment.Subject = subject;
                appointment.Description = description;
                appointment.AllDayEvent = allDayEvent;
            }
            else if (!isExistingAppointment && calendarInfo.Appointments.IndexOf(appointment) < 0)
            {
                calendarInfo.Appointments.Add(appointment);
            }
            else
            {
                calendarInfo.OnChanged();
            }
            if (args.CloseDialog)
            {
                DialogResult = args.SaveChanges ? DialogResult.OK : DialogResult.Cancel;
            }
            else if (!string.IsNullOrEmpty(args.Message))
            {
                MessageBox.Show(this, args.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
