/*
 * Reads each transmitter's combined state from the TransmitterState view, which joins the
 * transmitter with its meter, unit, building and check-in row. The row class is read-only: it
 * declares no writable columns, Fill does nothing, and Initialize copies all 28 view columns by
 * position. From one loaded row it rebuilds a Transmitter, a CheckInState or a new Exception. It
 * reaches related rows through the shared PgTables tables, keyed by its IDs and serial number.
 * TransmitterStates only keeps the view definition current across schema versions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using NpgsqlTypes;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    public class TransmitterState : IPgRow {
        /// <summary>
        /// Enum order must match both the column order of the current view definition and the
        /// ordinals in Initialize; inserting a name here shifts every later position.
        /// </summary>
        enum ReadOnlyColumns {
            ID = 0,
            Modified,
            MeterID,
            TransmitterModelID,
            Location,
            SerialNumber,
            BuildingName,
            UnitName,
            InitialMeterReading,
            MeterSerialNumber,
            UtilityTypeID,
            /// <summary>
            /// CheckInNotEmpty is CheckInState.SerialNumber under another name; the LEFT JOIN
            /// leaves it NULL when the transmitter has no check-in row.
            /// </summary>
            CheckInNotEmpty,
            CheckInModified,
            FirstHop,
            HopCount,
            SubmeterCount,
            FlowCount,
            IsTamper,
            IsBatteryLow,
            IsReset,
            IsInactive,
            IsRapid,
            IsAsleep,
            RfSignalLevel,
            RfSignalMargin,
            LastHeard,
            GatewayPort,
            HadExceptionDuringPeriod
        }

        public Guid ID { get; set; }
        public Guid MeterID;
        public short TransmitterModelID;
        public short UtilityTypeID;
        public string Location;
        public string BuildingName;
        public string UnitName;
        /// <summary>
        /// NaN stands for a reading that was not set or was NULL in the view.
        /// </summary>
        public double InitialMeterReading;
        public string MeterSerialNumber;
        /// <summary>
        /// True when the loaded row had a check-in row; it decides whether CheckInState builds a
        /// filled state or an empty one.
        /// </summary>
        private bool checkInNotEmpty;
        public int? FirstHop;
        public short? HopCount;
        public int? SubmeterCount;
        public short? FlowCount;
        public bool IsTamper;
        public bool IsBatteryLow;
        public bool IsReset;
        public bool IsInactive;
        public bool IsRapid;
        public bool IsAsleep;
        public short? RfSignalLevel;
        public short? RfSignalMargin;
        public DateTime LastHeard;
        public bool HadExceptionDuringPeriod;
        public short? GatewayPort;

        /// <summary>
        /// A new instance starts with empty IDs and a NaN reading, and treats a check-in as present
        /// until Initialize reads the view.
        /// </summary>
        public TransmitterState() {
            this.ID = Guid.Empty;
            this.MeterID = Guid.Empty;
            this.TransmitterModelID = Int16.MinValue;
            this.SerialNumber = 0;
            this.InitialMeterReading = double.NaN;
            this.checkInNotEmpty = true;
            this.IsTamper = false;
            this.IsBatteryLow = false;
            this.IsReset = false;
            this.IsInactive = false;
            this.IsRapid = false;
            this.IsAsleep = false;
            this.LastHeard = DateTime.MinValue;
            this.HadExceptionDuringPeriod = false;
        }


        public string TableName { get { return this.GetType().Name; } }
        public string IdName { get { return ((TransmitterState.ReadOnlyColumns.ID)).ToString(); } }
        /// <summary>
        /// Names the SerialNumber column, which the Exceptions table lookups below use as their
        /// foreign key.
        /// </summary>
        public string SerialNumberName { get { return ((TransmitterState.ReadOnlyColumns.SerialNumber)).ToString(); } }
        /// <summary>
        /// MeterID and TransmitterModelID are reported as foreign keys even though this row has no
        /// writable columns.
        /// </summary>
        public string[] ForeignIdNames {
            get {
                var columns = new string[2];
                columns[0]=((TransmitterState.ReadOnlyColumns.MeterID)).ToString();
                columns[1]=((TransmitterState.ReadOnlyColumns.TransmitterModelID)).ToString();
                return columns;
            }
        }
        /// <summary>
        /// There are no writable columns and no parameters: rows come only from the view, and Fill
        /// leaves the parameters untouched.
        /// </summary>
        public string[] ColumnNames { get { return new string[0]; } }
        public string[] ReadOnlyColumnNames { get { return Enum.GetNames(typeof(TransmitterState.ReadOnlyColumns)); } }
        public NpgsqlParameter IdParameter { get { return new NpgsqlParameter((TransmitterState.ReadOnlyColumns.ID).ToString(), DbType.Guid); } }
        public NpgsqlParameter[] ColumnParameters {
            get {
                NpgsqlParameter[] columns = new NpgsqlParameter[0];
                return columns;
            }
        }
        /// <summary>
        /// Sets a fresh GUID, model ID 5 and a zero starting reading, in place of the constructor's
        /// empty GUID and NaN.
        /// </summary>
        public void Defaults() {
            this.ID = Guid.NewGuid();
            this.TransmitterModelID = 5;
            this.InitialMeterReading = 0.0;
        }
        /// <summary>
        /// Reads by ordinal in the view's column order, not in the order of these statements. NULL
        /// maps to Guid.Empty, Int16.MinValue, null strings, NaN, DateTime.MinValue or null
        /// nullables, and a NULL flag reads as false through the short-circuit. Example: a
        /// transmitter with no check-in row has NULL in columns 11 to 27, so checkInNotEmpty is
        /// false, every flag is false and LastHeard is DateTime.MinValue.
        /// </summary>
        public void Initialize(NpgsqlDataReader row) {
            this.ID = row.IsDBNull(0) ? Guid.Empty : row.GetGuid(0);
            this.MeterID = row.IsDBNull(2) ? Guid.Empty : row.GetGuid(2);
            this.TransmitterModelID = row.IsDBNull(3) ? Int16.MinValue : row.GetInt16(3);
            this.UtilityTypeID = row.IsDBNull(10) ? Int16.MinValue : row.GetInt16(10);
            this.Location = row.IsDBNull(4) ? null : row.GetString(4);
            this.SerialNumber = row.IsDBNull(5) ? 0 : row.GetInt32(5);
            this.BuildingName = row.IsDBNull(6) ? null : row.GetString(6);
            this.UnitName = row.IsDBNull(7) ? null : row.GetString(7);
            this.MeterSerialNumber = row.IsDBNull(9) ? null : row.GetString(9);
            this.Modified = row.IsDBNull(1) ? DateTime.MinValue : row.GetDateTime(1);
            this.InitialMeterReading = row.IsDBNull(8) ? double.NaN : row.GetDouble(8);
            // Only whether this column is NULL is used; its value, a serial number, is ignored.
            this.checkInNotEmpty = !row.IsDBNull(11);
            this.FirstHop = row.IsDBNull(13) ? (int?) null : row.GetInt32(13);
            this.HopCount = row.IsDBNull(14) ? (short?) null : row.GetInt16(14);
            this.SubmeterCount = row.IsDBNull(15) ? (int?)null : row.GetInt32(15);
            this.FlowCount = row.IsDBNull(16) ? (short?)null : row.GetInt16(16);
            this.IsTamper = !row.IsDBNull(17) && row.GetBoolean(17);
            this.IsBatteryLow = !row.IsDBNull(18) && row.GetBoolean(18);
            this.IsReset = !row.IsDBNull(19) && row.GetBoolean(19);
            this.IsInactive = !row.IsDBNull(20) && row.GetBoolean(20);
            this.IsRapid = !row.IsDBNull(21) && row.GetBoolean(21);
            this.IsAsleep = !row.IsDBNull(22) && row.GetBoolean(22);
            this.RfSignalLevel = row.IsDBNull(23) ? (short?)null : row.GetInt16(23);
            this.RfSignalMargin = row.IsDBNull(24) ? (short?)null : row.GetInt16(24);
            this.LastHeard = row.IsDBNull(25) ? DateTime.MinValue : row.GetDateTime(25);
            this.GatewayPort = row.IsDBNull(26) ? (short?)null : row.GetInt16(26);
            this.HadExceptionDuringPeriod = !row.IsDBNull(27) && row.GetBoolean(27);
            this.CheckInModified = row.IsDBNull(12) ? DateTime.MinValue : row.GetDateTime(12);
        }
        public void Fill(NpgsqlParameterCollection parameters) {
        }

        /// <summary>
        /// Each access builds a new Transmitter holding only the base-table fields, so changes to
        /// it do not touch this state object.
        /// </summary>
        public Transmitter Transmitter {
            get {
                Transmitter t = new Transmitter();
                t.ID = this.ID;
                t.Modified = this.Modified;
                t.MeterID = this.MeterID;
                t.TransmitterModelID = this.TransmitterModelID;
                t.Location = this.Location;
                t.SerialNumber = this.SerialNumber;
                return t;
            }
        }
        /// <summary>
        /// These properties run a lookup on every access; TapWatchProperty is not tied to this
        /// transmitter and returns the first property row.
        /// </summary>
        public Meter Meter { get { return PgTables.Meters.GetById(this.MeterID); } }
        public TapWatchProperty TapWatchProperty { get { return PgTables.TapWatchProperties.FirstOrDefault(); } }
        public UtilityType UtilityType { get { return PgTables.UtilityTypes.GetById(this.UtilityTypeID); } }
        public TransmitterModel TransmitterModel { get { return PgTables.TransmitterModels.GetById(this.TransmitterModelID); } }

        public int SerialNumber { get; set; }
        /// <summary>
        /// Starts from the CheckInStates table's New() and stamps it with this transmitter's serial
        /// number and the Transmitter kind.
        /// </summary>
        public CheckInState NewCheckInState() {
            CheckInState state = PgTables.CheckInStates.New();
            state.SerialNumber = SerialNumber;
            state.Kind = CheckInState.Kinds.Transmitter;
            return state;
        }
        /// <summary>
        /// With no joined check-in row, the result is a bare CheckInState from its constructor, not
        /// one bound to this serial number. Otherwise every check-in column is copied onto a
        /// NewCheckInState, and CheckInModified becomes the state's Modified.
        /// </summary>
        public CheckInState CheckInState {
            get {
                if (!checkInNotEmpty) {
                    return new CheckInState();
                }
                CheckInState state = NewCheckInState();
                state.Modified = this.CheckInModified;
                state.FirstHop = this.FirstHop;
                state.HopCount = this.HopCount;
                state.SubmeterCount = this.SubmeterCount;
                state.FlowCount = this.FlowCount;
                state.IsTamper = this.IsTamper;
                state.IsBatteryLow = this.IsBatteryLow;
                state.IsReset = this.IsReset;
                state.IsInactive = this.IsInactive;
                state.IsRapid = this.IsRapid;
                state.IsAsleep = this.IsAsleep;
                state.RfSignalLevel = this.RfSignalLevel;
                state.RfSignalMargin = this.RfSignalMargin;
                state.LastHeard = this.LastHeard;
                state.GatewayPort = this.GatewayPort;
                state.HadExceptionDuringPeriod = this.HadExceptionDuringPeriod;
                return state;
            }
        }
        /// <summary>
        /// Check-in states are keyed by the transmitter serial number, not by ID.
        /// </summary>
        public void DeleteCheckInState() { PgTables.CheckInStates.DeleteById(this.SerialNumber); }
        /// <summary>
        /// Copies the identifying fields into a new exception; Model comes from the
        /// TransmitterModel lookup, so it needs a TransmitterModelID that resolves.
        /// </summary>
        public Exception NewException() {
            Exception exception = PgTables.Exceptions.New();
            exception.SerialNumber = this.SerialNumber;
            exception.BuildingName = this.BuildingName;
            exception.UnitName = this.UnitName;
            exception.MeterSerialNumber = this.MeterSerialNumber;
            exception.Kind = Exception.Kinds.Transmitter;
            exception.Model = this.TransmitterModel.Name;
            return exception;
        }
        /// <summary>
        /// These four members all select exceptions whose SerialNumber column equals this
        /// transmitter's serial number.
        /// </summary>
        public IEnumerable<long> ExceptionIDs { get { return PgTables.Exceptions.GetIdsByForeignId(this.SerialNumberName, this.SerialNumber); } }
        public long ExceptionCount { get { return PgTables.Exceptions.GetCountByForeignId(this.SerialNumberName, this.SerialNumber); } }
        public IEnumerable<Exception> Exceptions {
            get {
                return PgTables.Exceptions.GetByForeignId(this.SerialNumberName, this.SerialNumber);
            }
        }
        public void DeleteExceptions() {
            PgTables.Exceptions.DeleteByForeignId(this.SerialNumberName, this.SerialNumber);
        }

        /// <summary>
        /// Modified comes from the transmitter row and CheckInModified from the check-in row, each
        /// DateTime.MinValue when NULL.
        /// </summary>
        public DateTime Modified { get; internal set; }
        /// <summary>
        /// A NULL gateway port yields a new blank Gateway with no lookup; otherwise the port serves
        /// as the gateway's Int16 ID.
        /// </summary>
        public Gateway LastHeardGateway { get {
            return this.GatewayPort == null ? new Gateway() :
              PgTables.Gateways.GetById((Int16)this.GatewayPort);
        } }
        public DateTime CheckInModified { get; internal set; }
    }

    public class TransmitterStates : PgTable<TransmitterState, Guid> {
        public TransmitterStates() : base() {}
        /// <summary>
        /// Each later version block drops and recreates the whole view to change its columns. A new
        /// database runs all three blocks in order, so only the Version18 definition remains. A
        /// database at Version11 through Version17 runs only the last block.
        /// </summary>
        public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer,
          NpgsqlTransaction xaction) {
            // The inner join to Meter leaves out transmitters whose meter row is missing, while
            // the LEFT JOIN keeps transmitters with no check-in and gives them NULL check-in
            // columns.
            if (version < SchemaVersions.Version6) {
                new NpgsqlCommand("CREATE VIEW TransmitterState AS\r\n" +
                  "                                      SELECT Transmitter.ID, Transmitter.Modified, Transmitter.MeterID, \r\n" +
                  "                                        Transmitter.TransmitterModelID, Transmitter.Location, Transmitter.SerialNumber, \r\n" +
                  "                                        Meter.InitialMeterReading, CheckInState.SerialNumber AS CheckInNotEmpty, \r\n" +
                  "                                        CheckInState.Modified AS CheckInModified, CheckInState.FirstHop, \r\n" +
                  "                                        CheckInState.HopCount, CheckInState.SubmeterCount, CheckInState.FlowCount, \r\n" +
                  "                                        CheckInState.IsTamper, CheckInState.IsBatteryLow, CheckInState.IsReset, \r\n" +
                  "                                        CheckInState.IsInactive, CheckInState.IsRapid, CheckInState.IsAsleep, \r\n" +
                  "                                        CheckInState.RfSignalLevel, CheckInState.RfSignalMargin, \r\n" +
                  "                                        CheckInState.LastHeard, CheckInState.HadExceptionDuringPeriod\r\n" +
                  "                                      FROM Transmitter JOIN Meter ON (Transmitter.MeterID = Meter.ID)\r\n" +
                  "                                        LEFT JOIN CheckInState ON (Transmitter.SerialNumber = CheckInState.SerialNumber);",
                  committer, xaction).ExecuteNonQuery();
            }
            if (version < SchemaVersions.Version11) {
                new NpgsqlCommand("DROP VIEW TransmitterState;", committer, xaction).ExecuteNonQuery();
                // Added CheckInState.GatewayPort:
                new NpgsqlCommand("CREATE VIEW TransmitterState AS\r\n" +
                  "                                      SELECT Transmitter.ID, Transmitter.Modified, Transmitter.MeterID, \r\n" +
                  "                                        Transmitter.TransmitterModelID, Transmitter.Location, Transmitter.SerialNumber, \r\n" +
                  "                                        Meter.InitialMeterReading, CheckInState.SerialNumber AS CheckInNotEmpty, \r\n" +
                  "                                        CheckInState.Modified AS CheckInModified, CheckInState.FirstHop, \r\n" +
                  "                                        CheckInState.HopCount, CheckInState.SubmeterCount, CheckInState.FlowCount, \r\n" +
                  "                                        CheckInState.IsTamper, CheckInState.IsBatteryLow, CheckInState.IsReset, \r\n" +
                  "                                        CheckInState.IsInactive, CheckInState.IsRapid, CheckInState.IsAsleep, \r\n" +
                  "                                        CheckInState.RfSignalLevel, CheckInState.RfSignalMargin, \r\n" +
                  "                                        CheckInState.LastHeard, CheckInState.GatewayPort, CheckInState.HadExceptionDuringPeriod\r\n" +
                  "                                      FROM Transmitter JOIN Meter ON (Transmitter.MeterID = Meter.ID)\r\n" +
                  "                                        LEFT JOIN CheckInState ON (Transmitter.SerialNumber = CheckInState.SerialNumber);",
                  committer, xaction).ExecuteNonQuery();
            }
            // ReadOnlyColumns and Initialize follow this definition's column order. Unit and
            // Building are LEFT JOINed, so a meter without a unit gives NULL names, which are read
            // as null strings.
            if (version < SchemaVersions.Version18) {
                new NpgsqlCommand("DROP VIEW TransmitterState;", committer, xaction).ExecuteNonQuery();
                new NpgsqlCommand("CREATE VIEW TransmitterState AS\r\n" +
                  "                                      SELECT Transmitter.ID, Transmitter.Modified, Transmitter.MeterID, \r\n" +
                  "                                        Transmitter.TransmitterModelID, Transmitter.Location, Transmitter.SerialNumber, \r\n" +
                  "                                        Building.Name AS BuildingName, Unit.Name AS UnitName,\r\n" +
                  "                                        Meter.InitialMeterReading, Meter.SerialNumber AS MeterSerialNumber, Meter.UtilityTypeID,\r\n" +
                  "                                        CheckInState.SerialNumber AS CheckInNotEmpty, \r\n" +
                  "                                        CheckInState.Modified AS CheckInModified, CheckInState.FirstHop, \r\n" +
                  "                                        CheckInState.HopCount, CheckInState.SubmeterCount, CheckInState.FlowCount, \r\n" +
                  "                                        CheckInState.IsTamper, CheckInState.IsBatteryLow, CheckInState.IsReset, \r\n" +
                  "                                        CheckInState.IsInactive, CheckInState.IsRapid, CheckInState.IsAsleep, \r\n" +
                  "                                        CheckInState.RfSignalLevel, CheckInState.RfSignalMargin, \r\n" +
                  "                                        CheckInState.LastHeard, CheckInState.GatewayPort, CheckInState.HadExceptionDuringPeriod\r\n" +
                  "                                      FROM Transmitter JOIN Meter ON (Transmitter.MeterID = Meter.ID)\r\n" +
                  "                                        LEFT JOIN Unit ON (Meter.UnitID = Unit.ID) LEFT JOIN Building ON (Unit.BuildingID = Building.ID)\r\n" +
                  "                                        LEFT JOIN CheckInState ON (Transmitter.SerialNumber = CheckInState.SerialNumber);",
                  committer, xaction).ExecuteNonQuery();
            }
        }
    }
}
