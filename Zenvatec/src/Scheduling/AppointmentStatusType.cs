namespace Zenvatec.Scheduling
{
    /// <summary>
    /// The return status type of event execution. These are also the status types returned by each event type.
    /// </summary>
    public enum AppointmentStatusType { Completed, Pending, Active, Failed, Cancelled, SecurityFailed, OutfilesCreated, NoOutfilesCreated }
}
