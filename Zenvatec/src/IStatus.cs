namespace Zenvatec
{
    /// <summary>
    /// A sink for the progress of a long job (database maintenance, purges): status lines, whether
    /// the job may be cancelled right now, and its end.
    /// </summary>
    public interface IStatus
    {
        void AddStatusMsgLine(string msg);
        void Completed(bool success);
        void Cancellable();
        void NonCancellable();
    }
}
