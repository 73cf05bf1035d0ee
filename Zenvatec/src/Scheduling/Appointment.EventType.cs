using Zenvatec.Scheduling;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
    /// <summary>
    /// The scheduler's view of a stored appointment (the entity is in 004; the calendar appointment
    /// that it keeps, and its TapWatchAppointment tag, are the program's).
    /// </summary>
    public partial class Appointment
    {
        /// <summary>
        /// The event type of the stored calendar appointment ("OutFileExport", "Connect"), from its
        /// TapWatchAppointment tag; null when there is no data or no such tag.
        /// </summary>
        public string EventType
        {
            get
            {
                byte[] bytes = BigData ?? Data;
                if (bytes == null) return null;
                TapWatchAppointment tapWatchAppointment = Infragistics.Win.UltraWinSchedule.Appointment.FromBytes(bytes).Tag as TapWatchAppointment;
                return tapWatchAppointment == null ? null : tapWatchAppointment.EventType;
            }
        }
    }
}
