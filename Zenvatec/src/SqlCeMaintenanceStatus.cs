/*
 * Routes status messages from a SqlCeMaintenance object to the application status display, debug
 * output and that object's maintenance log. The constructor registers itself as its status sink,
 * and completion and cancellability notices are ignored.
 */
using System;
using System.Diagnostics;
using Infragistics.Win.UltraWinEditors;


namespace Zenvatec
  {
    class SqlCeMaintenanceStatus : IStatus
      {
        private TapWatch.Databases.SqlCeMaintenance sqlCeMaintenance;
      
        private readonly string debugModuleName = "SqlCeMaintenance";

        public SqlCeMaintenanceStatus( TapWatch.Databases.SqlCeMaintenance sqlCeMaintenance )
          {
            this.sqlCeMaintenance = sqlCeMaintenance;
            // From here on, the maintenance object reports its messages through this instance.
            this.sqlCeMaintenance.StatusSink = this;
          }


        void IStatus.AddStatusMsgLine( String msg )
          {
          
            try
              {
                Context.SetStatusMessage( msg );
                // The message is formatted once, so debug output and log entry carry the same
                // text.
                string entry = this.sqlCeMaintenance.FormatDbMaintLogMsg( msg );
                Debug.WriteLine( entry, this.debugModuleName );
                this.sqlCeMaintenance.AppendFormattedMsgToDbMaintLog( entry );
              }
            catch ( Exception exception )
              {
                // Any failure is caught and only written to debug output, so it never reaches the
                // caller.
                Debug.WriteLine( "SqlCeMaintenanceStatus.AddStatusMsgLine() Failed on msg: " + msg + " Exception: " + exception, this.debugModuleName );
              }
          }


        void IStatus.Completed( Boolean success )
          {
          }


        void IStatus.Cancellable()
          {
          }


        void IStatus.NonCancellable()
          {
          }
      }
  }
