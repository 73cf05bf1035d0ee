/*
 * Chooses the connection for the TapWatch cache database, and creates, deletes and rebuilds that
 * database through LINQ to SQL data contexts. ConnectionString picks either a configured SQL
 * Server connection or a local database path built from resources and settings. GetDataContext
 * wraps that string in a new TapWatchDataContext, which the caller must dispose. Build creates the
 * database only when it does not exist, then adds indexes, then cascading foreign keys, then seeds
 * base data through BaseDataInitializer, in that order. Rebuild runs DeleteDatabaseFile and then
 * Build, and build errors are shown in a message box instead of being rethrown.
 */
using System;
using System.Data.Linq;
using System.Globalization;
using System.IO;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Databases.Initializers;
using Zenvatec.TapWatch.Databases.Properties;

namespace Zenvatec.TapWatch.Databases
{
    /// <summary>
    /// Represents a Cache DB database.
    /// </summary>
    /// <seealso cref="DBBase" />
    public class CacheDB : DBBase
    {
        #region *** Fields                - ***
        /// <summary>
        /// Copied from the connection settings in the constructor; SQL Server is used only when
        /// this is true and the connection string below is non-empty.
        /// </summary>
        private bool UseSqlServer = false;
        private string SqlServerConnectionString = null;
        /// <summary>
        /// Passed to the data context's CommandTimeout only when UseSqlServer is set; otherwise the
        /// context keeps its default timeout.
        /// </summary>
        private int SqlCommandTimeoutSeconds = 0;
        #endregion

        #region *** Constructors          - ***
        /// <summary>Initializes a new instance of the <see cref="CacheDB"/> class.</summary>
        public CacheDB(Zenvatec.TapWatch.Databases.ConnectionSettings connectionSettings)
            : base(connectionSettings)
        {
            UseSqlServer = connectionSettings.UseSqlServer;
            SqlServerConnectionString = connectionSettings.SqlServerConnectionString;
            SqlCommandTimeoutSeconds = connectionSettings.SqlCommandTimeoutSecs;
        }
        #endregion

        #region *** Properties            - ***
        /// <summary>Gets the connection string.</summary>
        /// <value>The connection string.</value>
        public override string ConnectionString {
            get {
                // The data directory is created on every read of this property, even when the SQL
                // Server branch is returned.
                if (!Directory.Exists(DataDirectoryUri.LocalPath)) {
                    Directory.CreateDirectory(DataDirectoryUri.LocalPath);
                }
                // Falls back to the local database when SQL Server is off or no SQL Server
                // connection string was configured, so an empty string never reaches the data
                // context.
                if ((!UseSqlServer) || String.IsNullOrEmpty(SqlServerConnectionString)) {
                    // A non-empty FullPath from the base class wins over the composed string.
                    if (!String.IsNullOrEmpty(FullPath)) return FullPath;
                    // A fixed en-US culture, created without user overrides, supplies the LCID
                    // formatted into the size fragment, so the result does not depend on the
                    // machine's culture.
                    CultureInfo enUS = new CultureInfo("en-US", false);
                    // Built as the resource prefix, then the data directory combined with DBName,
                    // then the size fragment holding the LCID, with the MaxDBSize setting appended
                    // last.
                    return Resources.CacheDBConnectionString + Path.Combine(DataDirectoryUri.LocalPath, DBName) +
                        string.Format(Resources.CacheDBMaxDBSize, enUS.LCID) + Zenvatec.TapWatch.Databases.Properties.Settings.Default.MaxDBSize;
                }
                return SqlServerConnectionString;
            }
        }
        #endregion

        #region *** Public Methods        - ***

        /// <summary>Builds this instance.</summary>
        public void Build()
        {
            // The context is disposed as soon as Build(dataContext) returns or throws.
            using (TapWatchDataContext dataContext = GetDataContext()) {
                Build(dataContext);
            }
        }

        /// <summary>Builds the specified data context.</summary>
        /// <param name="dataContext">The data context.</param>
        public void Build(TapWatchDataContext dataContext)
        {
            try
            {
                // An existing database is left as it is: no indexes, keys or seed data are applied
                // to it again.
                if (dataContext.DatabaseExists()) return;
                dataContext.CreateDatabase();
                // Runs after CreateDatabase because the CREATE INDEX statements need the tables
                // that the data context has just created.
                AddIndexes(dataContext);
                // Keys come after indexes; the first failing statement throws, and the exception
                // is caught below.
                AddForeignKeys(dataContext);
                // Seeding runs last, so seed rows are inserted with the constraints in place;
                // Initialize() runs each table initializer with forceCheck false and then submits
                // the changes.
                new BaseDataInitializer(dataContext).Initialize();
            }
            catch (Exception ex)
            {
                // The exception is swallowed after the message. A database created before the
                // failure still exists, so a later Build returns early at the existence check, and
                // only Rebuild starts over.
                TopMostMessageBox.Show(ex.Message);
            }
        }

        /// <summary>Deletes the database file.</summary>
        public void DeleteDatabaseFile()
        {
            // Uses its own context, so it makes the same SQL Server or local choice as every other
            // call.
            using (TapWatchDataContext dataContext = GetDataContext()) {
                if (dataContext.DatabaseExists()) {
                    dataContext.DeleteDatabase();
                }
            }
        }

        /// <summary>Gets the data context.</summary>
        /// <returns>A new <see cref="TapWatchDataContext" /> for this database.</returns>
        public TapWatchDataContext GetDataContext() {
            // Returns a new context on every call; the caller owns it and must dispose it, as
            // Build and DeleteDatabaseFile do with using blocks.
            TapWatchDataContext dataContext = new TapWatchDataContext(ConnectionString);
            // Depends on UseSqlServer alone, so the timeout is also set when an empty SQL Server
            // string made ConnectionString fall back to the local database.
            if (UseSqlServer) {
                dataContext.CommandTimeout = SqlCommandTimeoutSeconds;
            }
            return dataContext;
        }

        /// <summary>Rebuilds the database file and all its structures.</summary>
        public void Rebuild()
        {
            // Deletion happens only when the database exists, so on a missing database Rebuild
            // just builds; the two steps open separate contexts.
            DeleteDatabaseFile();
            Build();
        }
        #endregion

        #region *** Private Methods       - ***
        /// <summary>
        /// Each index is created by its own command, in this order; the first failing command
        /// throws and leaves the remaining indexes uncreated.
        /// </summary>
        private static void AddIndexes(DataContext dataContext)
        {
            dataContext.ExecuteCommand("CREATE INDEX Building_Property ON Building (PropertyID)");
            dataContext.ExecuteCommand("CREATE INDEX AppointmentEvent_Property ON AppointmentEvent (PropertyID)");
            dataContext.ExecuteCommand("CREATE INDEX AppointmentEvent_Appointment ON AppointmentEvent (AppointmentID)");
            dataContext.ExecuteCommand("CREATE INDEX CheckinState_Transmitter ON CheckinState (TransmitterID)");
            dataContext.ExecuteCommand("CREATE INDEX CheckinState_Repeater ON CheckinState (RepeaterID)");
            dataContext.ExecuteCommand("CREATE INDEX DataLoggerCommunication_Property ON DataLoggerCommunication (PropertyID)");
            dataContext.ExecuteCommand("CREATE INDEX DataLoggerMessage_Property ON DataLoggerMessage (PropertyID)");
            dataContext.ExecuteCommand("CREATE INDEX Meter_Unit ON Meter (UnitID)");
            dataContext.ExecuteCommand("CREATE INDEX Repeater_Property ON Repeater (PropertyID)");
            dataContext.ExecuteCommand("CREATE INDEX ServiceNote_Property ON ServiceNote (PropertyID)");
            dataContext.ExecuteCommand("CREATE INDEX Transmitter_Meter ON Transmitter (MeterID)");
            dataContext.ExecuteCommand("CREATE INDEX Transmitter_MeterProperty ON Transmitter (MeterID, PropertyID)");
            dataContext.ExecuteCommand("CREATE INDEX Transmitter_Property ON Transmitter (PropertyID)");
            dataContext.ExecuteCommand("CREATE INDEX TransmitterMessage_Transmitter ON TransmitterMessage (TransmitterID)");
            dataContext.ExecuteCommand("CREATE INDEX TransmitterPeriodicState_Transmitter ON TransmitterPeriodicState (TransmitterID)");
            // These composite indexes serve lookups filtered on transmitter and period, or on
            // property and period, optionally narrowed further by sequence number.
            dataContext.ExecuteCommand("CREATE INDEX TransmitterPeriodicState_TransmitterPeriod ON TransmitterPeriodicState (TransmitterID, Period)");
            dataContext.ExecuteCommand("CREATE INDEX TransmitterPeriodicState_Period ON TransmitterPeriodicState (PropertyID, Period)");
            dataContext.ExecuteCommand("CREATE INDEX TransmitterPeriodicState_Period_SequenceNumber ON TransmitterPeriodicState (PropertyID, Period, SequenceNumber)");
            dataContext.ExecuteCommand("CREATE INDEX Unit_Building ON Unit (BuildingID)");
            dataContext.ExecuteCommand("CREATE INDEX AccessKeyProperty_AccessKey ON AccessKeyProperty (AccessKeyID)");
            dataContext.ExecuteCommand("CREATE INDEX AccessKeyProperty_AccessKey ON AccessKeyPropertyHistory (AccessKeyID)");
            dataContext.ExecuteCommand("CREATE INDEX AccessKeyProperty_AccessKeyProperty ON AccessKeyProperty (AccessKeyID, PropertyID)");
            dataContext.ExecuteCommand("CREATE INDEX AccessKeyPropertyHistory_AccessKeyProperty ON AccessKeyPropertyHistory (AccessKeyID, PropertyID)");
        }

        /// <summary>
        /// Every key cascades deletes. Removing one Property row therefore also removes its
        /// Buildings, then their Units, Meters and Transmitters, and those transmitters' messages,
        /// check-in states and periodic states.
        /// </summary>
        private static void AddForeignKeys(DataContext dataContext)
        {
            dataContext.ExecuteCommand("ALTER TABLE Building ADD CONSTRAINT fk_Building_Property_ID FOREIGN KEY (PropertyID) REFERENCES Property(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE AppointmentEvent ADD CONSTRAINT fk_AppointmentEvent_Property_ID FOREIGN KEY (PropertyID) REFERENCES Property(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE AppointmentEvent ADD CONSTRAINT fk_AppointmentEvent_Appointment_ID FOREIGN KEY (AppointmentID) REFERENCES Appointment(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE Unit ADD CONSTRAINT fk_Unit_Building_ID FOREIGN KEY (BuildingID) REFERENCES Building(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE Meter ADD CONSTRAINT fk_Meter_Unit_ID FOREIGN KEY (UnitID) REFERENCES Unit(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE Transmitter ADD CONSTRAINT fk_Transmitter_Meter_ID FOREIGN KEY (MeterID) REFERENCES Meter(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE TransmitterMessage ADD CONSTRAINT fk_TransmitterMessage_Transmitter_ID FOREIGN KEY (TransmitterID) REFERENCES Transmitter(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE Repeater ADD CONSTRAINT fk_Repeater_Property_ID FOREIGN KEY (PropertyID) REFERENCES Property(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE RepeaterMessage ADD CONSTRAINT fk_RepeaterMessage_Repeater_ID FOREIGN KEY (RepeaterID) REFERENCES Repeater(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE DataLoggerMessage ADD CONSTRAINT fk_DataLoggerMessage_Property_ID FOREIGN KEY (PropertyID) REFERENCES Property(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE DataLoggerCommunication ADD CONSTRAINT fk_DataLoggerCommunication_Property_ID FOREIGN KEY (PropertyID) REFERENCES Property(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE ServiceNote ADD CONSTRAINT fk_ServiceNote_Property_ID FOREIGN KEY (PropertyID) REFERENCES Property(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE PropertyGroup ADD CONSTRAINT fk_PropertyGroup_Property_ID FOREIGN KEY (PropertyID) REFERENCES Property(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE PropertyAppointment ADD CONSTRAINT fk_PropertyAppointment_Property_ID FOREIGN KEY (PropertyID) REFERENCES Property(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE CheckinState ADD CONSTRAINT fk_CheckinState_Transmitter_ID FOREIGN KEY (TransmitterID) REFERENCES Transmitter(ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE TransmitterPeriodicState ADD CONSTRAINT fk_TransmitterPeriodicState_Transmitter_ID FOREIGN KEY (TransmitterID) REFERENCES Transmitter(ID) ON DELETE CASCADE");
            // Group is bracketed as a quoted identifier because GROUP is a reserved word in SQL.
            dataContext.ExecuteCommand("ALTER TABLE PropertyGroup ADD CONSTRAINT fk_PropertyGroup_Group_ID FOREIGN KEY (GroupID) REFERENCES [Group](ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE Variance ADD CONSTRAINT fk_Variance_Appointment_ID FOREIGN KEY (AppointmentID) REFERENCES [Appointment](ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE Appointment ADD CONSTRAINT fk_Appointment_Group_ID FOREIGN KEY (GroupID) REFERENCES [Group](ID) ON DELETE CASCADE");
            dataContext.ExecuteCommand("ALTER TABLE AccessKeyProperty ADD CONSTRAINT fk_AccessKeyProperty_AccessKey_ID FOREIGN KEY (AccessKeyID) REFERENCES AccessKey(ID) ON DELETE CASCADE");
            // This key references AccessKeyHistory rather than AccessKey, so history rows are
            // removed only when their history key is deleted.
            dataContext.ExecuteCommand("ALTER TABLE AccessKeyPropertyHistory ADD CONSTRAINT fk_AccessKeyPropertyHistory_AccessKeyHistory_ID FOREIGN KEY (AccessKeyID) REFERENCES AccessKeyHistory(ID) ON DELETE CASCADE");
        }
        #endregion
    }
}
