/*
 * Holds one shared instance of each table class for the whole process and coordinates changes that
 * span several of them. CommitPropertyChanges writes pending changes for the property tables in
 * three phases on a single connection and transaction: setup for every table, then execute in the
 * same order, then teardown, which is told whether the commit succeeded. Pending changes are
 * cleared either way. DeleteProperty removes all rows from the property, state and log tables, and
 * ClearPropertyChanges drops pending changes without writing.
 */
using System.Linq;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    public static class PgTables {
        public static void CommitPropertyChanges() {
            // Performs the same commit with no progress callback.
            CommitPropertyChanges(null);
        }

        public static void CommitPropertyChanges(CommitProgress onProgress) {
            // New() also runs the schema check before the transaction begins.
            Npgsql.NpgsqlConnection committer = PgConnection.New();
            Npgsql.NpgsqlTransaction xaction = committer.BeginTransaction();
            Npgsql.NpgsqlException exception = null;
            try {
                // Every table is bound to the same connection and transaction before any of them
                // executes, so all writes commit or roll back together.
                TapWatchProperties.CommitSetup(committer, xaction);
                ServiceNotes.CommitSetup(committer, xaction);
                Repeaters.CommitSetup(committer, xaction);

                Buildings.CommitSetup(committer, xaction);
                Units.CommitSetup(committer, xaction);
                Meters.CommitSetup(committer, xaction);

                Transmitters.CommitSetup(committer, xaction);

                // Commit changes. 
                TapWatchProperties.CommitExecute(onProgress);
                ServiceNotes.CommitExecute(onProgress);
                Repeaters.CommitExecute(onProgress);

                Buildings.CommitExecute(onProgress);
                Units.CommitExecute(onProgress);
                Meters.CommitExecute(onProgress);

                Transmitters.CommitExecute(onProgress);

                // Reached only when every execute step has completed without a database error.
                xaction.Commit();
            }
            catch (Npgsql.NpgsqlException e) {
                // Only database errors are rolled back here and held for rethrow after cleanup;
                // the commit or rollback is finished before teardown runs.
                xaction.Rollback();
                exception = e;
            }
            finally {
                // Each table is told whether the commit succeeded through exception being null.
                TapWatchProperties.CommitTeardown(exception == null);
                ServiceNotes.CommitTeardown(exception == null);
                CheckInStates.CommitTeardown(exception == null);
                Repeaters.CommitTeardown(exception == null);
                Buildings.CommitTeardown(exception == null);
                Units.CommitTeardown(exception == null);
                Meters.CommitTeardown(exception == null);
                Transmitters.CommitTeardown(exception == null);

                // Pending changes are dropped after both success and failure, so after a failed
                // commit the caller must rebuild them before retrying.
                ClearPropertyChanges();
                committer.Close();
            }

            // The stored database error reaches the caller only after teardown and the connection
            // close.
            if (exception != null) throw exception;
        }

        /// <summary>
        /// Drops pending changes in the seven committed tables without touching the database.
        /// </summary>
        public static void ClearPropertyChanges() {
            TapWatchProperties.Clear();
            ServiceNotes.Clear();
            Repeaters.Clear();

            Buildings.Clear();
            Units.Clear();
            Meters.Clear();

            Transmitters.Clear();
        }

        public static void DeleteProperty() {
            // State tables go first; Meters, Units, Buildings and then ServiceNotes,
            // TapWatchProperties are removed in the reverse of their commit order.
            CheckInStates.DeleteAllRows(true);
            TransmittersPeriodicStates.DeleteAllRows(true);
            
            Repeaters.DeleteAllRows(true);

            Transmitters.DeleteAllRows(true);

            Meters.DeleteAllRows(true);
            Units.DeleteAllRows(true);
            Buildings.DeleteAllRows(true);

            ServiceNotes.DeleteAllRows(true);
            TapWatchProperties.DeleteAllRows(true);

            FirstSupervisionWindowAfterPublish.DeleteAllRows(true);

            // Exceptions is cleared last, after every property table.
            Exceptions.DeleteAllRows(true);
        }

        /// <summary>
        /// All table objects are created in declaration order when PgTables is first used and are
        /// shared by every caller in the process, including lookups from row classes such as
        /// Exception.
        /// </summary>
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.MeterModels MeterModels = new MeterModels();  // Read-only tables defined in program binary. 
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.UtilityTypes UtilityTypes = new UtilityTypes();
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.NetworkModels NetworkModels = new NetworkModels();
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.TransmitterModels TransmitterModels = new TransmitterModels();
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.TimeZones TimeZones = new TimeZones();

        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.SystemInfos SystemInfos = new SystemInfos();      // Read-only table K/V pairs provided by LW. 

        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.Gateways Gateways = new Gateways();              // Log table. Read-only from Property Manager. 
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.Exceptions Exceptions = new Exceptions();
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.TapWatchCommands TapWatchCommands = new TapWatchCommands();
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.FirstSupervisionWindowAfterPublishes FirstSupervisionWindowAfterPublish = 
            new FirstSupervisionWindowAfterPublishes();

        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.TapWatchProperties TapWatchProperties = new TapWatchProperties();    // Log/buffer table. Transactionally committed from Property Manager. 
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.ServiceNotes ServiceNotes = new ServiceNotes();
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.Repeaters Repeaters = new Repeaters();
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.Buildings Buildings = new Buildings();
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.Units Units = new Units();
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.Meters Meters = new Meters();

        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.Transmitters Transmitters = new Transmitters();

        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.TransmitterStates TransmitterStates = new TransmitterStates();         // Log table. 
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.RepeaterStates RepeaterStates = new RepeaterStates();
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.GatewayStates GatewayStates = new GatewayStates();
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.CheckInStates CheckInStates = new CheckInStates();
        public static Zenvatec.TapWatch.LoggerWare.PgDatabase.TransmittersPeriodicStates TransmittersPeriodicStates =
            new TransmittersPeriodicStates();
    }
}
