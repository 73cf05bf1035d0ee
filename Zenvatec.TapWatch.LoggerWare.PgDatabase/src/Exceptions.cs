/*
 * Maps one row of the Exception table to a C# object and back, and keeps that table's schema up to
 * date. Reads go through Initialize, which takes columns by position in the order of the Columns
 * enum followed by Modified. Writes go through ColumnParameters, which builds named parameters,
 * and Fill, which puts this object's values into them, turning sentinels, nulls and empty strings
 * into database NULL. Several properties look up related rows through the shared tables in
 * PgTables on each access. Exceptions is the table class, and its SchemaCheck creates or extends
 * the table inside the caller's transaction, one version step at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Npgsql;

using Zenvatec.TapWatch.LoggerWare.PgDatabase;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    /// <summary>
    /// Int64.MinValue in Number means no row number yet, and null in the nullable fields means a
    /// database NULL; Initialize and Fill both keep these meanings.
    /// </summary>
    public class Exception : IPgRow {
        /// <summary>
        /// Stored as SMALLINT, so Fill writes the member's number (Gateway writes 1). Initialize
        /// casts the stored short back without checking that it names a member, so a stored 9
        /// becomes an unnamed Kinds value.
        /// </summary>
        public enum Kinds {
            [Description("Gateway")] Gateway = 1,
            [Description("Repeater")] Repeater = 2,
            [Description("Transmitter")] Transmitter = 3,
            [Description("LoggerWare")] LoggerWare = 4,
            [Description("RF Network")] RFNetwork = 5,
            [Description("Other")] Other = 6
        }

        /// <summary>
        /// Stored the same way as Kinds, as a SMALLINT holding the member's number; the Description
        /// text is only a readable label and is not written to the table.
        /// </summary>
        public enum Codes {
            [Description("Started")] Started = 1,
            [Description("Stopped")] Stopped = 2,
            [Description("Restarted")] Restarted = 3,
            [Description("Tamper")] Tamper = 4,
            [Description("Tamper Restore")] TamperRestore = 5,
            [Description("Low Battery")] LowBattery = 6,
            [Description("Low Battery Restore")] LowBatteryRestore = 7,
            [Description("Inactive")] Inactive = 8,
            [Description("No Longer Inactive")] NoLongerInactive = 9,
            [Description("Initial Meter Reading Update")] InitialMeterReadingUpdate = 10,
            [Description("Reset")] Reset = 11,
            [Description("Reset Restore")] ResetRestore = 12,
            [Description("Jammed")] Jammed = 13,
            [Description("Jam Restore")] JamRestore = 14,
            [Description("No AC")] NoAC = 15,
            [Description("AC Restore")] ACRestore = 16,
            [Description("Configured")] Configured = 17,
            [Description("Detected")] Detected = 18,
            [Description("Not Detected")] NotDetected = 19,
            [Description("Model Unknown")] ModelUnknown = 20,
            [Description("Site Published")] SitePublished = 21,
            [Description("Site Blanked")] SiteBlanked = 22,
            [Description("Clock Updated")] ClockUpdated = 23,
            [Description("Unknown")] Unknown = 24,
            [Description("Connected")] Connected = 25,
            [Description("Trying Site Publish")] TryingSitePublish = 26,
            [Description("Ready")] Ready = 27,
            [Description("Not Ready")] NotReady = 28,
            [Description("Disconnected")] Disconnected = 29,
            [Description("No Connect")] NoConnect = 30,
            [Description("New Transmitters Published")] NewTransmittersPublished = 31,
            [Description("DB Schema Updated")] DatabaseSchemaUpdated = 32,
            [Description("DB Schema")] DatabaseSchema = 33,
            [Description("Rapid Transmit")] RapidTransmit = 34,
            [Description("Normal Transmit")] NormalTransmit = 35,
            [Description("WillSleep")] WillSleep = 36,
            [Description("Clock Adjusted")] ClockAdjusted = 37,
            [Description("Tx ID Type Changed")] TxIdTypeChanged = 38,
        }

        /// <summary>
        /// Member order is the column order: ColumnNames returns these names in this order, and
        /// Initialize reads each by index, Number at 0 through Comments at 12. Inserting a member
        /// here shifts every index that Initialize reads.
        /// </summary>
        private enum Columns {
            Number,
            IsSystem,
            Kind,
            Code,
            SerialNumber,
            RepeaterLocation,
            Model,
            BuildingName,
            UnitName,
            MeterSerialNumber,
            GatewayPort,
            GatewaySystemCode,
            Comments
        }

        /// <summary>
        /// Modified has the value 13 so that it follows Comments (12) as the reader index
        /// Initialize uses for it; its name is reported as read-only, and no parameter is built or
        /// filled for it.
        /// </summary>
        private enum ReadOnlyColumns {
            Modified = 13
        }

        #region Constructors

        /// <summary>
        /// Starts with the no-row sentinel and with null Kind and Code; call Defaults to give Kind
        /// and Code values, since the table declares both columns NOT NULL.
        /// </summary>
        public Exception() {
            Number = Int64.MinValue;
            IsSystem = false;
            Kind = null;
            Code = null;
        }

        #endregion

        #region IPgRow Members

        /// <summary>
        /// Uses the runtime type name, which is "Exception" here and matches the table that
        /// SchemaCheck creates; a subclass would report its own name instead.
        /// </summary>
        public string TableName {
            get {
                return this.GetType().Name;
            }
        }

        public string IdName {
            get {
                return Columns.Number.ToString();
            }
        }

        /// <summary>
        /// SerialNumber is the only foreign id name reported; which table it refers to depends on
        /// Kind, as the Gateway, Repeater and Transmitter properties show.
        /// </summary>
        public string[] ForeignIdNames {
            get {
                string[] foreignIdNames = { Columns.SerialNumber.ToString() };
                return foreignIdNames;
            }
        }

        /// <summary>
        /// Enum.GetNames returns names ordered by value, so this array runs from Number to Comments
        /// in the same order as Initialize's indexes.
        /// </summary>
        public string[] ColumnNames {
            get {
                return Enum.GetNames(typeof(Columns));
            }
        }

        public string[] ReadOnlyColumnNames {
            get {
                return Enum.GetNames(typeof(ReadOnlyColumns));
            }
        }

        /// <summary>
        /// Returns a new parameter on each call, named after the id column and typed Int64 to hold
        /// Number.
        /// </summary>
        public NpgsqlParameter IdParameter {
            get {
                return new NpgsqlParameter(Columns.Number.ToString(), DbType.Int64);
            }
        }

        /// <summary>
        /// Builds one parameter per Columns member, with a DbType matching its SQL column and the
        /// id first. Fill later sets values by these names, so the collection it receives must hold
        /// all of them.
        /// </summary>
        public NpgsqlParameter[] ColumnParameters {
            get {
                List<NpgsqlParameter> columnParameters = new List<NpgsqlParameter>();
                columnParameters.Add(IdParameter);
                columnParameters.Add(new NpgsqlParameter(Columns.IsSystem.ToString(), DbType.Boolean));
                columnParameters.Add(new NpgsqlParameter(Columns.Kind.ToString(), DbType.Int16));
                columnParameters.Add(new NpgsqlParameter(Columns.Code.ToString(), DbType.Int16));
                columnParameters.Add(new NpgsqlParameter(Columns.SerialNumber.ToString(), DbType.Int32));
                columnParameters.Add(new NpgsqlParameter(Columns.RepeaterLocation.ToString(), DbType.String));
                columnParameters.Add(new NpgsqlParameter(Columns.Model.ToString(), DbType.String));
                columnParameters.Add(new NpgsqlParameter(Columns.BuildingName.ToString(), DbType.String));
                columnParameters.Add(new NpgsqlParameter(Columns.UnitName.ToString(), DbType.String));
                columnParameters.Add(new NpgsqlParameter(Columns.MeterSerialNumber.ToString(), DbType.String));
                columnParameters.Add(new NpgsqlParameter(Columns.GatewayPort.ToString(), DbType.Int16));
                columnParameters.Add(new NpgsqlParameter(Columns.GatewaySystemCode.ToString(), DbType.String));
                columnParameters.Add(new NpgsqlParameter(Columns.Comments.ToString(), DbType.String));
                return columnParameters.ToArray();
            }
        }

        /// <summary>
        /// Other and Unknown are the fallbacks for the NOT NULL Kind and Code columns; all other
        /// fields are left as they are.
        /// </summary>
        public void Defaults() {
            Kind = Exception.Kinds.Other;
            Code = Exception.Codes.Unknown;
        }

        /// <summary>
        /// Expects the reader's columns in Columns order followed by Modified, fourteen in all.
        /// Each NULL becomes the same sentinel or null that the constructor uses, so a NULL Number
        /// reads back as Int64.MinValue and a NULL Modified as DateTime.MinValue.
        /// </summary>
        public void Initialize(NpgsqlDataReader row) {
            Number = row.IsDBNull(0) ? System.Int64.MinValue : row.GetInt64(0);
            IsSystem = row.IsDBNull(1) ? false : row.GetBoolean(1);
            Kind = row.IsDBNull(2) ? null : (Kinds?)row.GetInt16(2);
            Code = row.IsDBNull(3) ? null : (Codes?)row.GetInt16(3);
            SerialNumber = row.IsDBNull(4) ? null : (int?)row.GetInt32(4);
            RepeaterLocation = row.IsDBNull(5) ? null : row.GetString(5);
            Model = row.IsDBNull(6) ? null : row.GetString(6);
            BuildingName = row.IsDBNull(7) ? null : row.GetString(7);
            UnitName = row.IsDBNull(8) ? null : row.GetString(8);
            MeterSerialNumber = row.IsDBNull(9) ? null : row.GetString(9);
            GatewayPort = row.IsDBNull(10) ? null : (short?)row.GetInt16(10);
            GatewaySystemCode = row.IsDBNull(11) ? null : row.GetString(11);
            Comments = row.IsDBNull(12) ? null : row.GetString(12);
            Modified = row.IsDBNull(13) ? DateTime.MinValue : row.GetDateTime(13);
        }

        /// <summary>
        /// Copies this object's values into parameters built by ColumnParameters; Modified is not
        /// written.
        /// </summary>
        public void Fill(NpgsqlParameterCollection parameters) {
            // The MinValue sentinel is sent as NULL rather than as the number
            // -9223372036854775808.
            parameters[Columns.Number.ToString()].Value = Number == Int64.MinValue ? (object)DBNull.Value : Number;
            parameters[Columns.IsSystem.ToString()].Value = IsSystem;
            parameters[Columns.Kind.ToString()].Value = Kind == null ? (object)DBNull.Value : (short)Kind;
            parameters[Columns.Code.ToString()].Value = Code == null ? (object)DBNull.Value : (short)Code;
            parameters[Columns.SerialNumber.ToString()].Value = SerialNumber == null ? (object)DBNull.Value : SerialNumber;
            // Empty strings are stored as NULL, so a value of "" reads back through Initialize as
            // null; the same holds for every text column below.
            parameters[Columns.RepeaterLocation.ToString()].Value = String.IsNullOrEmpty(RepeaterLocation) ? (object)DBNull.Value : RepeaterLocation;
            parameters[Columns.Model.ToString()].Value = String.IsNullOrEmpty(Model) ? (object)DBNull.Value : Model;
            parameters[Columns.BuildingName.ToString()].Value = String.IsNullOrEmpty(BuildingName) ? (object)DBNull.Value : BuildingName;
            parameters[Columns.UnitName.ToString()].Value = String.IsNullOrEmpty(UnitName) ? (object)DBNull.Value : UnitName;
            parameters[Columns.MeterSerialNumber.ToString()].Value = String.IsNullOrEmpty(MeterSerialNumber) ? (object)DBNull.Value : MeterSerialNumber;
            parameters[Columns.GatewayPort.ToString()].Value = GatewayPort == null ? (object)DBNull.Value : GatewayPort;
            parameters[Columns.GatewaySystemCode.ToString()].Value = String.IsNullOrEmpty(GatewaySystemCode) ? (object)DBNull.Value : GatewaySystemCode;
            parameters[Columns.Comments.ToString()].Value = String.IsNullOrEmpty(Comments) ? (object)DBNull.Value : Comments;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set only inside this assembly, for example by Initialize; code outside the assembly can
        /// only read it.
        /// </summary>
        public Int64 Number { get; internal set; }

        /// <summary>
        /// Ignores this row and returns the first entry of the shared TapWatchProperties table, or
        /// the default value if that table is empty, evaluated afresh on each access.
        /// </summary>
        public Zenvatec.TapWatch.LoggerWare.PgDatabase.TapWatchProperty TapWatchProperty {
            get {
                return PgTables.TapWatchProperties.FirstOrDefault();
            }
        }

        public bool IsSystem;

        public Kinds? Kind;
        public Codes? Code;
        
        public int? SerialNumber { get; set; }  // Dependends on Kind. Index may be null even if included in log message (like "No Network Connection").

        /// <summary>
        /// Looks up the gateway only when SerialNumber is set and Kind is Gateway. Otherwise, for
        /// example with Kind Repeater and SerialNumber 42, it returns a new empty Gateway rather
        /// than null. The lookup runs on every access.
        /// </summary>
        public Gateway Gateway {  get {
                if (SerialNumber != null && Kind == Exception.Kinds.Gateway) return PgTables.Gateways.GetBySerialNumber((int)SerialNumber);
                else return new Gateway();
            } 
        }

        /// <summary>
        /// Follows the same rule as Gateway, keyed on Kind Repeater: any other Kind or a null
        /// SerialNumber gives a new empty Repeater.
        /// </summary>
        public Repeater Repeater {
            get {
                if (SerialNumber != null && Kind == Exception.Kinds.Repeater) return PgTables.Repeaters.GetBySerialNumber((int)SerialNumber);
                else return new Repeater();
            } 
        }

        /// <summary>
        /// Follows the same rule as Gateway, keyed on Kind Transmitter: any other Kind or a null
        /// SerialNumber gives a new empty Transmitter.
        /// </summary>
        public Transmitter Transmitter {
            get {
                if (SerialNumber != null && Kind == Exception.Kinds.Transmitter) return PgTables.Transmitters.GetBySerialNumber((int)SerialNumber);
                else return new Transmitter();
            } 
        }

        public string RepeaterLocation;

        public string Model;

        public string BuildingName;

        public string UnitName;

        public string MeterSerialNumber;

        public short? GatewayPort;

        /// <summary>
        /// Passes GatewayPort to GetById as the gateway's id, unlike Gateway, which matches on
        /// SerialNumber; a null GatewayPort yields a new empty Gateway whatever Kind is.
        /// </summary>
        public Gateway SourceGateway {
            get {
                if (GatewayPort == null) return new Gateway();
                return PgTables.Gateways.GetById(GatewayPort.Value);
            }
        }

        public string GatewaySystemCode;

        public string Comments;             // Descriptive, not parsed. Optional.

        /// <summary>
        /// Filled from reader column 13 by Initialize and never written by Fill; DateTime.MinValue
        /// means the column was NULL.
        /// </summary>
        public DateTime Modified { get; internal set; }

        #endregion
    }

    /// <summary>
    /// Binds the generic log table to Exception rows keyed by their Int64 Number.
    /// </summary>
    public class Exceptions : PgLogTable<Exception, Int64> {
        #region Constructors

        public Exceptions() : base() {
        }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Each block is tested on its own against the stored version, so a database older than
        /// several markers runs every matching block in the order written. All commands run on
        /// committer inside xaction, so they succeed or roll back with the caller's transaction.
        /// </summary>
        public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction) {
            if (version < SchemaVersions.Initial) {
                // The sequence must exist before the table, because Number's DEFAULT calls nextval
                // on it.
                NpgsqlCommand createSequence = new NpgsqlCommand("CREATE SEQUENCE Exception_Number;", committer, xaction);
                createSequence.ExecuteNonQuery();

                // Kind, Code and IsSystem are NOT NULL, so rows written through Fill need values
                // for them; SerialNumber and Comments may be NULL.
                NpgsqlCommand createTable = new NpgsqlCommand(@"CREATE TABLE Exception (
                                        Number BIGINT NOT NULL PRIMARY KEY DEFAULT nextval('Exception_Number'),
                                        Modified TIMESTAMP NOT NULL DEFAULT now(),
                                        IsSystem BOOLEAN NOT NULL,
                                        Kind SMALLINT NOT NULL,
                                        Code SMALLINT NOT NULL,
                                        SerialNumber INT NULL, 
                                        Comments TEXT NULL);", committer, xaction);
                createTable.ExecuteNonQuery();
            }

            // Adds GatewayPort as a nullable column; rows already present get NULL in it.
            if (version < SchemaVersions.ExceptionGatewayPort) {
                NpgsqlCommand createGatewayPortColumn = new NpgsqlCommand(@"ALTER TABLE Exception ADD COLUMN GatewayPort SMALLINT NULL;", committer, xaction);
                createGatewayPortColumn.ExecuteNonQuery();
            }

            // Adds the six nullable text columns together; rows written before this step read back
            // null for all of them.
            if (version < SchemaVersions.ExceptionData) {
                NpgsqlCommand createRepeaterLocationColumn = new NpgsqlCommand(@"ALTER TABLE Exception ADD COLUMN RepeaterLocation TEXT NULL;", committer, xaction);
                createRepeaterLocationColumn.ExecuteNonQuery();

                NpgsqlCommand createModelColumn = new NpgsqlCommand(@"ALTER TABLE Exception ADD COLUMN Model TEXT NULL;", committer, xaction);
                createModelColumn.ExecuteNonQuery();

                NpgsqlCommand createBuildingNameColumn = new NpgsqlCommand(@"ALTER TABLE Exception ADD COLUMN BuildingName TEXT NULL;", committer, xaction);
                createBuildingNameColumn.ExecuteNonQuery();

                NpgsqlCommand createUnitNameColumn = new NpgsqlCommand(@"ALTER TABLE Exception ADD COLUMN UnitName TEXT NULL;", committer, xaction);
                createUnitNameColumn.ExecuteNonQuery();

                NpgsqlCommand createMeterSerialNumberColumn = new NpgsqlCommand(@"ALTER TABLE Exception ADD COLUMN MeterSerialNumber TEXT NULL;", committer, xaction);
                createMeterSerialNumberColumn.ExecuteNonQuery();

                NpgsqlCommand createGatewaySystemCodeColumn = new NpgsqlCommand(@"ALTER TABLE Exception ADD COLUMN GatewaySystemCode TEXT NULL;", committer, xaction);
                createGatewaySystemCodeColumn.ExecuteNonQuery();
            }
          
        }

        #endregion
    }
    
}
