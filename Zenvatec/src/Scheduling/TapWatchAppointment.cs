/*
 * Adapts the schedule library's appointment editor into a compact event dialog and defines the
 * serializable record for one event. TapWatchAppointment holds an event type, a group id and name,
 * and a start time. An instance of it is read from the appointment's Tag.
 * TapWatchAppointmentDialog finds the base dialog's child controls by name, hides the reminder,
 * description, subject, all-day and end-time controls, and inserts a group selector. Two event
 * handlers then keep the caption fixed at "New Event" and keep the end-time combo hidden.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule;

namespace Zenvatec.Scheduling
{
   /// <summary>
   /// Plain serializable value holder for one scheduled event; the dialog only reads GroupID from
   /// it, taking it from the appointment's Tag.
   /// </summary>
   [Serializable()]
   public class TapWatchAppointment
   {
      private string eventType;
      private Guid groupID;
      private string groupName;
      private DateTime start;

      /// <summary>
      /// Assigns through the properties rather than the fields; the parameterless constructor
      /// leaves every field at its default (null strings, Guid.Empty, DateTime.MinValue).
      /// </summary>
      public TapWatchAppointment(DateTime start, string eventType, Guid groupID, string groupName)
      {
         Start = start;
         EventType = eventType;
         GroupID = groupID;
         GroupName = groupName;
      }

      public TapWatchAppointment()
      {
      }

      public string EventType
      {
         get { return eventType; }
         set { eventType = value; }
      }

      public Guid GroupID
      {
         get { return groupID; }
         set { groupID = value; }
      }

      public string GroupName
      {
         get { return groupName; }
         set { groupName = value; }
      }

      public DateTime Start
      {
         get { return start; }
         set { start = value; }
      }
   }

   //  *************************************************************
   //  Appointment dialog that hides the standard reminder, description,
   //  subject and end time controls and adds the group selection component.
   // **************************************************************
   public class TapWatchAppointmentDialog : AppointmentDialog
   {
      /// <summary>
      /// Created with the dialog and parented into pnlStandard by the constructor; its group combo
      /// is preset from the Tag record and locked for existing appointments.
      /// </summary>
      public SchedulingAppointmentComponent Addendum = new SchedulingAppointmentComponent();

      public TapWatchAppointmentDialog(UltraCalendarInfo ultraCalendarInfo, Appointment appointment, bool isExistingAppointment)
         : base(ultraCalendarInfo, appointment, isExistingAppointment)
      {
         // Subscribed before the caption is set below, so the handler already runs for that
         // assignment but finds the text equal and does nothing.
         TextChanged += new System.EventHandler(TapWatchAppointmentDialog_TextChanged);

         ShowIcon = false; 
         ShowInTaskbar = false;
         FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         Width = 450;
         Height = 170;
         Text = "New Event";
         TopLevel = true;

         StartPosition = FormStartPosition.CenterParent;
         // The string indexer of a control collection returns null for an unknown name, so each
         // chained lookup depends on the base dialog keeping these exact control names.
         Control grpMain = Controls["AppointmentDialog_Fill_Panel"].Controls["grpMain"];
         Control pnlStandard = grpMain.Controls["pnlStandard"];
         System.Windows.Forms.Control cboEndTime = pnlStandard.Controls["pnlStartEndTime"].Controls["cboEndTime"];
         // Hooked before the combo is hidden further down, so any later attempt by the base dialog
         // to show it is undone by the handler.
         cboEndTime.VisibleChanged += new System.EventHandler(this.TapWatchAppointmentDialog_VisibleChanged);
         pnlStandard.Controls["pnlReminderInfo"].Visible = false;
         pnlStandard.Controls["tabDescAction"].Visible = false;
         pnlStandard.Controls["pnlSubjectLocation"].Visible = false;
         pnlStandard.Controls["pnlStartEndTime"].Visible = true;
         pnlStandard.Controls["pnlStartEndTime"].Controls["chkAllDayEvent"].Visible = false;
         pnlStandard.Controls["pnlStartEndTime"].Controls["lblEndTime"].Visible = false; 
         pnlStandard.Controls["pnlStartEndTime"].Controls["cboEndTime"].Visible = false;
         // Placed 25 pixels below the panel's top edge, over the area freed by the hidden subject
         // and reminder controls.
         Addendum.Location = new System.Drawing.Point(0, 25);
         Addendum.Size = new System.Drawing.Size(300, 300);
         Addendum.Name = "schedulingAppointmentComponent";
         // Tag must be null or a TapWatchAppointment: a null Tag casts to null and skips the
         // preset, while any other type throws InvalidCastException.
         TapWatchAppointment ap = (TapWatchAppointment)appointment.Tag;
         if (ap != null)
         {
            this.Addendum.propertyGroupCombo.Value = ap.GroupID;
         }
         pnlStandard.Controls.Add(Addendum);
         // Raises the selector to the top of pnlStandard's z-order so the remaining visible panels
         // do not draw over it.
         Addendum.BringToFront();

         //GroupCombo does not allow editing once the item is created.
         if (isExistingAppointment)
         {
            this.Addendum.propertyGroupCombo.Enabled = false;
         }
      }

      private void TapWatchAppointmentDialog_TextChanged(object sender, EventArgs e)
      {
         // Writing Text raises TextChanged again, but the second pass sees "New Event" and stops,
         // so the reset cannot loop.
         if (this.Text != "New Event")
            this.Text = "New Event"; 
      }

      //  *************************************************************
      // Keeps the end time combo hidden whenever its visibility changes.
      // ************************************************************** 
      private void TapWatchAppointmentDialog_VisibleChanged(object sender, EventArgs e)
      {

         // The same named-control path as in the constructor; setting Visible to false when it is
         // already false raises no new VisibleChanged, so this handler does not re-enter itself.
         Control grpMain = Controls["AppointmentDialog_Fill_Panel"].Controls["grpMain"];
         Control pnlStandard = grpMain.Controls["pnlStandard"];
         pnlStandard.Controls["pnlStartEndTime"].Controls["cboEndTime"].Visible = false;
      }

   }
}
