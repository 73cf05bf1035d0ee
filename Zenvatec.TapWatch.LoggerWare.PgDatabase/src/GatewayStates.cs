/*
 * Creates and upgrades the GatewayState view that GatewayState rows are read from, running each
 * statement on committer inside the caller's transaction. The view LEFT JOINs Gateway to
 * CheckInState on SerialNumber, so a gateway without a check-in row still appears, with NULL
 * check-in columns.
 */
using Npgsql;
namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    public class GatewayStates : PgTable<GatewayState, short> {
        public override void SchemaCheck(SchemaVersions version, Npgsql.NpgsqlConnection committer, Npgsql.NpgsqlTransaction xaction) {
            // Both checks can run in one call. A database older than v5_0__0006 gets this first
            // view, and because it is also older than v5_0__0011, the view is immediately dropped
            // and rebuilt. At v5_0__0011 or later, nothing runs.
            if(version < SchemaVersions.v5_0__0006) new NpgsqlCommand(@"CREATE VIEW GatewayState AS
                                      SELECT Gateway.MultiplexerPort, Gateway.Modified, Gateway.NetworkModelID, 
                                        Gateway.SerialNumber, CheckInState.SerialNumber AS CheckInNotEmpty, 
                                        CheckInState.Modified AS CheckInModified, CheckInState.IsTamper, 
                                        CheckInState.IsReset, CheckInState.IsInactive, CheckInState.IsJammed, 
                                        CheckInState.LastHeard, CheckInState.HadExceptionDuringPeriod
                                      FROM Gateway LEFT JOIN CheckInState ON (Gateway.SerialNumber = CheckInState.SerialNumber);", committer, xaction).ExecuteNonQuery();
            if(version < SchemaVersions.v5_0__0011) {
                // The drop is required because CREATE VIEW fails when the view already exists. The
                // new definition adds DriverKind, DriverDevice, MultiplexerType and GatewayPort at
                // the positions that GatewayState.ReadOnlyColumns reads them from.
                new NpgsqlCommand("DROP VIEW GatewayState;", committer, xaction).ExecuteNonQuery();
                new NpgsqlCommand(@"CREATE VIEW GatewayState AS
                                      SELECT Gateway.MultiplexerPort, Gateway.Modified, Gateway.NetworkModelID, 
                                        Gateway.SerialNumber, Gateway.DriverKind, Gateway.DriverDevice, 
                                        Gateway.MultiplexerType, CheckInState.SerialNumber AS CheckInNotEmpty, 
                                        CheckInState.Modified AS CheckInModified, CheckInState.IsTamper, 
                                        CheckInState.IsReset, CheckInState.IsInactive, CheckInState.IsJammed, 
                                        CheckInState.LastHeard, CheckInState.GatewayPort, CheckInState.HadExceptionDuringPeriod
                                      FROM Gateway LEFT JOIN CheckInState ON (Gateway.SerialNumber = CheckInState.SerialNumber);", committer, xaction).ExecuteNonQuery();
            }
        }
    }
}
