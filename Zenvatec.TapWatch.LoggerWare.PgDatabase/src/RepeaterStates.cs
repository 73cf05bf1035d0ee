/*
 * Creates and upgrades the RepeaterState view behind RepeaterState rows, running every statement
 * on committer inside the caller's transaction. The view LEFT JOINs Repeater to CheckInState on
 * SerialNumber, so a repeater with no check-in row still appears, with NULL check-in columns,
 * keyed by its Guid ID.
 */
using Npgsql;
namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    public class RepeaterStates : PgTable<RepeaterState, System.Guid> {
        public override void SchemaCheck(SchemaVersions version, Npgsql.NpgsqlConnection committer, Npgsql.NpgsqlTransaction xaction) {
            // A database older than v5_0__0006 first gets this view without GatewayPort. Because
            // it is also older than v5_0__0011, the next block drops and rebuilds the view in the
            // same call. At v5_0__0011 or later, neither block runs.
            if(version < SchemaVersions.v5_0__0006) new NpgsqlCommand(@"CREATE VIEW RepeaterState AS
                                      SELECT Repeater.ID, Repeater.Modified, Repeater.NetworkModelID, 
                                        Repeater.Comments, Repeater.Location, Repeater.SerialNumber, 
                                        CheckInState.SerialNumber AS CheckInNotEmpty, 
                                        CheckInState.Modified AS CheckInModified, CheckInState.FirstHop, 
                                        CheckInState.HopCount, CheckInState.IsTamper, CheckInState.IsBatteryLow, 
                                        CheckInState.IsReset, CheckInState.IsInactive, CheckInState.IsJammed, 
                                        CheckInState.IsNoAC, CheckInState.RfSignalLevel, CheckInState.RfSignalMargin, 
                                        CheckInState.LastHeard, CheckInState.HadExceptionDuringPeriod
                                      FROM Repeater LEFT JOIN CheckInState ON (Repeater.SerialNumber = CheckInState.SerialNumber);", committer, xaction).ExecuteNonQuery();
            if(version < SchemaVersions.v5_0__0011) {
                // Dropping first is required because CREATE VIEW fails when the view already
                // exists. The rebuilt view places GatewayPort just before
                // HadExceptionDuringPeriod, which is the position RepeaterState.ReadOnlyColumns
                // reads it from.
                new NpgsqlCommand("DROP VIEW RepeaterState;", committer, xaction).ExecuteNonQuery();
                new NpgsqlCommand(@"CREATE VIEW RepeaterState AS
                                      SELECT Repeater.ID, Repeater.Modified, Repeater.NetworkModelID, 
                                        Repeater.Comments, Repeater.Location, Repeater.SerialNumber, 
                                        CheckInState.SerialNumber AS CheckInNotEmpty, 
                                        CheckInState.Modified AS CheckInModified, CheckInState.FirstHop, 
                                        CheckInState.HopCount, CheckInState.IsTamper, CheckInState.IsBatteryLow, 
                                        CheckInState.IsReset, CheckInState.IsInactive, CheckInState.IsJammed, 
                                        CheckInState.IsNoAC, CheckInState.RfSignalLevel, CheckInState.RfSignalMargin, 
                                        CheckInState.LastHeard, CheckInState.GatewayPort, CheckInState.HadExceptionDuringPeriod
                                      FROM Repeater LEFT JOIN CheckInState ON (Repeater.SerialNumber = CheckInState.SerialNumber);", committer, xaction).ExecuteNonQuery();
            }
        }
    }
}
