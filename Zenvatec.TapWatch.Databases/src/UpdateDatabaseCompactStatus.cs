using System.Threading;

using System;
using System.Data.SqlServerCe;
using System.Windows.Forms;

using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.TapWatch.Databases
{
    /// <summary>
    /// Status sink for maintenance runs: registers itself on the given SqlCeMaintenance in the
    /// constructor, so that instance's status calls reach this object from then on.
    /// </summary>
    class UpdateDatabaseCompactStatus : IStatus
    {
        private SqlCeMaintenance sqlCeMaintenance;
        private readonly string debugModuleName = "UpdateDatabaseCompactStatus";
        public UpdateDatabaseCompactStatus(SqlCeMaintenance sqlCeMaintenance)
        {
            this.sqlCeMaintenance = sqlCeMaintenance;
            this.sqlCeMaintenance.StatusSink = this;
        }

        void IStatus.AddStatusMsgLine(string msg)
        {
            try
            {
                // Update the GUI but not the log.  The log gets updated by the central controller.
                Update.StatusFormText(msg);

                // Formatting here rather than calling Log keeps the timestamp on the debug output
                // and on the log file line identical.
                string timedMsg = sqlCeMaintenance.FormatDbMaintLogMsg (msg);
                System.Diagnostics.Debug.WriteLine(timedMsg, debugModuleName);

                // Still want to call append, because we don't want to LOCK the log for the duration of compact.
                sqlCeMaintenance.AppendFormattedMsgToDbMaintLog(timedMsg);    // Avoid infinite recursion.

                // Yields for a moment so the GUI thread can process the status update before the
                // worker continues.
                Thread.Sleep(1);
            }
            catch (Exception e)
            {
                // A failed status line must never abort maintenance, so every exception is
                // swallowed and only traced.
                System.Diagnostics.Debug.WriteLine("UpdateDatabaseCompactStatus.AddStatusMsgLine() Failed on msg: " + msg + " Exception: " + e, debugModuleName);
            }
        }
        void IStatus.Completed(bool success) {}    // Do nothing.
        void IStatus.Cancellable() { }          // Do nothing.
        void IStatus.NonCancellable() { }       // Do nothing.
    }
}
