/*
 * Defines a lookup table of meter models with its seed rows and later migrations, plus the meter
 * row type and its table. Meter moves values between database rows and fields using sentinels:
 * Guid.Empty, Int16.MinValue, NaN and null or empty strings stand for SQL NULL when reading and
 * when writing. Initialize reads columns by position and Fill writes them by parameter name, and
 * both follow the private Columns enum, so that enum's order is what ties the C# side to the SQL.
 * Related rows are reached through the shared PgTables registry, and transmitters link back to a
 * meter through the derived column name MeterID.
 */
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    /// <summary>
    /// Table of meter models keyed by short. Its contents come from the seed and update statements
    /// in SchemaCheck.
    /// </summary>
    public class MeterModels : PgTable<MeterModel, short> {

        #region Public Fields

        #endregion

        #region Actions

        public MeterModels() :base() {
        }

        #region SchemaCheck
        /// <summary>
        /// Each block is a separate check made in textual order, and it runs whenever the supplied
        /// version is below its threshold. The UPDATE statements therefore act on rows the earlier
        /// INSERT created and would match zero rows without them. Every command runs on the
        /// caller's connection and transaction.
        /// </summary>
        public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction) {
            if (version < SchemaVersions.InitialVersion) {
                // ID has no generator, so every insert must supply its own ID, and all five
                // columns reject NULL.
                new NpgsqlCommand(@"CREATE TABLE MeterModel (
                                        ID SMALLINT NOT NULL PRIMARY KEY,
                                        Name TEXT NOT NULL,
                                        CountFactor DOUBLE PRECISION NOT NULL,
                                        TapWatch2Index INT NOT NULL,
                                        UtilityTypeCode TEXT NOT NULL);", committer, xaction).ExecuteNonQuery();
                // A doubled quote in the verbatim string becomes one double-quote character inside
                // the SQL text literal. Reusing an existing ID here or in later inserts raises a
                // primary-key violation.
                new NpgsqlCommand(@"INSERT INTO MeterModel(ID, Name, CountFactor, TapWatch2Index, UtilityTypeCode)
                                    VALUES (1, 'IMS Blue Series 2000', 1, 100, 'E'),
                                           (2, 'Schlumberger Gallus 2000 S1', 1, 100, 'G'),
                                           (3, 'Siemens WFK14.E130/US', 10, 100, 'W'),
                                           (4, 'IMS HVAC Pro-E', 36, 100, 'R'),
                                           (5, 'Osaki MTR 9124-K1 Mech.', 1, 100, 'E'),
                                           (6, 'Actaris MultiMag 5/8x3/4', 10, 100, 'W'),
                                           (7, 'MasterTek BK00322', 1, 24, 'R'),
                                           (8, 'AMCO ""A"" Pulser C700', 100, 2, 'W'),
                                           (9, 'Global. Pwr. Products ""VT-2""', 1, 15, 'E'),
                                           (10, 'Osaki MTR 9220-K1 Mech.', 1, 100, 'E'),
                                           (11, 'Osaki 5220 Electronic', 1, 100, 'E'),
                                           (12, 'E-MON RESI-MON', 1, 12, 'E'),
                                           (13, 'ista Domaqua', 10, 17, 'W'),
                                           (14, 'AMCO V100 (PSM-T)', 5, 1, 'W'),
                                           (15, 'Hersey Meter ER-1', 5, 7, 'W'),
                                           (16, 'Norgas RT500', 1, 27, 'R'),
                                           (17, 'Osaki 5124 Electronic', 1, 100, 'E'),
                                           (18, 'IMS Mini-Meter', 1, 100, 'E'),
                                           (19, 'Badger Meter DSI-1L', 10, 13, 'W'),
                                           (20, 'AMCO G200 (G2D1p)', 100, 11, 'G'),
                                           (21, 'Actaris Gallus 2000 S1', 1, 18, 'G'),
                                           (22, 'Energy Billing Sys. G.A.S.', 1, 100, 'R'),
                                           (23, 'Master Meter ""Elect. Output""', 10, 8, 'W'),
                                           (24, 'ista Istameter', 10, 16, 'W'),
                                           (25, 'Other', 1, 0, 'O'),
                                           (26, 'AMCO BK-G1.6', 1, 100, 'G'),
                                           (27, 'United Metering Service UMS2240', 10, 100, 'E'),
                                           (28, 'Velocity 9000', 10, 100, 'W'),
                                           (29, 'Invensus (Sensus) PMX', 10, 10, 'W'),
                                           (30, 'AMCO RS Pulser', 10, 4, 'W'),
                                           (31, 'AMCO G4 200 CFH', 1, 100, 'G'),
                                           (32, 'MasterTek 450-013', 1, 23, 'R'),
                                           (33, 'Water Monitor MIC', 1, 100, 'W'),
                                           (34, 'Siemens ALTIMUS', 1, 100, 'E'),
                                           (35, 'Hersey Meter ER-2', 5, 14, 'W'),
                                           (36, 'Zenvatec MetraMeter', 1, 19, 'W'),
                                           (37, 'Minol RTM-3024', 1, 25, 'W'),
                                           (38, 'AMCO InsideR C700', 1, 3, 'W'),
                                           (39, 'Minol Minomess 130', 10, 100, 'W');", committer, xaction).ExecuteNonQuery();
            }
            // Changes only the CountFactor of seed row 39, from 10 to 1.
            if (version < SchemaVersions.Version5) {
                new NpgsqlCommand(@"UPDATE MeterModel SET CountFactor = 1 WHERE ID = 39;", committer, xaction).ExecuteNonQuery();
            }
            if(version < SchemaVersions.Version10) {
                new NpgsqlCommand(@"UPDATE MeterModel SET Name = 'MeterLogix POU MIC' WHERE ID = 33;", committer, xaction).ExecuteNonQuery();
            }
            if(version < SchemaVersions.Version21) {
                // New models take IDs 40 to 48, continuing after the last seeded ID of 39.
                new NpgsqlCommand(@"INSERT INTO MeterModel(ID, Name, CountFactor, TapWatch2Index, UtilityTypeCode)
                                    VALUES (40, 'MasterMeter FAM', 10, 100, 'W'),
                                           (41, 'Elster C700', 1, 100, 'W'),
                                           (42, 'Minol Minomess 130', 1, 100, 'W'),
                                           (43, 'Norgas VersaMag-HT', 10, 100, 'W'),
                                           (44, 'Norgas SingleMag', 10, 100, 'W'),
                                           (45, 'Norgas VersaMag', 10, 100, 'W'),
                                           (46, 'Norgas NG4', 10, 100, 'G'),
                                           (47, 'Itron Metris', 10, 100, 'G'),
                                           (48, 'Itron Dattus', 10, 100, 'G');", committer, xaction).ExecuteNonQuery();
            }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// One meter record. Fields that hold their sentinel value are sent as NULL by Fill, and NULL
    /// columns come back as the same sentinels from Initialize.
    /// </summary>
    public class Meter : IPgRow {

        #region Public Fields

        public Guid ID;
        public Guid UnitID;
        public short UtilityTypeID;
        public double InitialMeterReading;
        public short MeterModelID;
        public double CountFactor;
        public string Note;
        public string Location;
        public string SerialNumber;
        /// <summary>
        /// Only Initialize sets this. Fill never sends it, so the value comes from the column's
        /// now() default.
        /// </summary>
        public DateTime Modified { get; internal set; }

        #endregion

        #region Methods

        /// <summary>
        /// Starts every field at its NULL sentinel. Note, Location and SerialNumber stay null.
        /// </summary>
        public Meter() : base() {
            ID = Guid.Empty;
            UnitID = Guid.Empty;
            UtilityTypeID = Int16.MinValue;
            InitialMeterReading = double.NaN;
            MeterModelID = Int16.MinValue;
            CountFactor = double.NaN;
        }

        #region schema getters and helpers
        /// <summary>
        /// The runtime type name, "Meter", matches the table created in Meters.SchemaCheck.
        /// </summary>
        public string TableName {
            get { return GetType().Name; }
        }
        public string IdName {
            get { return Columns.ID.ToString(); }
        }
        public string[] ForeignIdNames {
            get { return new string[] {
                                        Columns.MeterModelID.ToString(),
                                        Columns.UnitID.ToString(),
                                        Columns.UtilityTypeID.ToString()
            }; }
        }
        /// <summary>
        /// TableName plus IdName gives "Meter" + "ID" = "MeterID", the column through which
        /// transmitter rows point to a meter.
        /// </summary>
        private string foreignIdName {
            get { return TableName + IdName; }
        }
        public string[] ColumnNames {
            get { return Enum.GetNames(typeof(Columns)); }
        }
        public string[] ReadOnlyColumnNames {
            get { return Enum.GetNames(typeof(ReadOnlyColumns)); }
        }
        /// <summary>
        /// The declaration order fixes the reader ordinals 0 to 8 used by Initialize, and it must
        /// match the order of the selected columns.
        /// </summary>
        private enum Columns {
            ID,
            UnitID,
            UtilityTypeID,
            InitialMeterReading,
            MeterModelID,
            CountFactor,
            Note,
            Location,
            SerialNumber
        }
        /// <summary>
        /// Set to 9 so that Modified takes the ordinal right after the nine Columns members.
        /// </summary>
        private enum ReadOnlyColumns {
            Modified = 9
        }
        #endregion

        #region basic ops 
        public NpgsqlParameter IdParameter {
            get { return new NpgsqlParameter(Columns.ID.ToString(), DbType.Guid); }
        }
        /// <summary>
        /// Creates one parameter per Columns member, named after it, so Fill can look each one up
        /// by name. Modified is left out on purpose.
        /// </summary>
        public NpgsqlParameter[] ColumnParameters {
            get {
                List<NpgsqlParameter> parameters = new List<NpgsqlParameter>();
                parameters.Add(IdParameter);
                parameters.Add(new NpgsqlParameter(Columns.UnitID.ToString(), DbType.Guid));
                parameters.Add(new NpgsqlParameter(Columns.UtilityTypeID.ToString(), DbType.Int16));
                parameters.Add(new NpgsqlParameter(Columns.InitialMeterReading.ToString(), DbType.Double));
                parameters.Add(new NpgsqlParameter(Columns.MeterModelID.ToString(), DbType.Int16));
                parameters.Add(new NpgsqlParameter(Columns.CountFactor.ToString(), DbType.Double));
                parameters.Add(new NpgsqlParameter(Columns.Note.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.Location.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.SerialNumber.ToString(), DbType.String));
                return parameters.ToArray();
            }
        }
        #endregion

        #region convserion to/from NpgsqlReader
        /// <summary>
        /// Gives a new meter a fresh ID and usable values. 0x19 is 25, the seeded row named Other.
        /// UnitID stays Guid.Empty, so Fill sends NULL, and the NOT NULL UnitID column rejects the
        /// row until the caller assigns a unit.
        /// </summary>
        public void Defaults() {
            ID = Guid.NewGuid();
            InitialMeterReading = 0;
            UtilityTypeID = 0x7;
            MeterModelID = 0x19; // "other"
            CountFactor = 1;
        }

        /// <summary>
        /// Reads by ordinal rather than by name, so the query must return the columns in Columns
        /// order followed by Modified. That order differs from the order in CREATE TABLE.
        /// </summary>
        public void Initialize(NpgsqlDataReader row) {
            ID = row.IsDBNull(0) ? Guid.Empty : row.GetGuid(0);
            UnitID = row.IsDBNull(1) ? Guid.Empty: row.GetGuid(1);
            UtilityTypeID = row.IsDBNull(2) ?  Int16.MinValue: row.GetInt16(2);
            InitialMeterReading = row.IsDBNull(3) ? double.NaN: row.GetDouble(3);
            MeterModelID = row.IsDBNull(4) ?  Int16.MinValue: row.GetInt16(4);
            CountFactor = row.IsDBNull(5) ? double.NaN : row.GetDouble(5);
            Note = row.IsDBNull(6) ? null : row.GetString(6);
            Location = row.IsDBNull(7) ? null : row.GetString(7);
            SerialNumber = row.IsDBNull(8) ? null : row.GetString(8);
            Modified = row.IsDBNull(9) ? DateTime.MinValue : row.GetDateTime(9);
        }

        /// <summary>
        /// Writes the reverse of Initialize's mapping. An empty string is stored as NULL and comes
        /// back as null, so "" does not survive a round trip.
        /// </summary>
        public void Fill(NpgsqlParameterCollection parameters) {
            parameters[Columns.ID.ToString()].Value = (ID== Guid.Empty ? DBNull.Value : (object)ID);
            parameters[Columns.UnitID.ToString()].Value = (UnitID== Guid.Empty ? DBNull.Value : (object)UnitID);
            parameters[Columns.UtilityTypeID.ToString()].Value = (UtilityTypeID== Int16.MinValue ? DBNull.Value : (object)UtilityTypeID);
            parameters[Columns.InitialMeterReading.ToString()].Value = (double.IsNaN(InitialMeterReading) ? DBNull.Value : (object)InitialMeterReading);
            parameters[Columns.MeterModelID.ToString()].Value = (MeterModelID== Int16.MinValue ? DBNull.Value : (object)MeterModelID);
            parameters[Columns.CountFactor.ToString()].Value = (double.IsNaN(CountFactor) ? DBNull.Value : (object)CountFactor);
            parameters[Columns.Note.ToString()].Value = (string.IsNullOrEmpty(Note) ? DBNull.Value : (object)Note);
            parameters[Columns.Location.ToString()].Value = (string.IsNullOrEmpty(Location) ? DBNull.Value : (object)Location);
            parameters[Columns.SerialNumber.ToString()].Value = (string.IsNullOrEmpty(SerialNumber) ? DBNull.Value : (object)SerialNumber);
        }
        #endregion

        #region db query helpers
        /// <summary>
        /// Looks up the unit through the registry on each access, using UnitID.
        /// </summary>
        public Unit Unit {
            get { return PgTables.Units.GetById(UnitID); }
        }

        public UtilityType UtilityType {
            get { return PgTables.UtilityTypes.GetById(UtilityTypeID); }
        }

        public MeterModel MeterModel {
            get { return PgTables.MeterModels.GetById(MeterModelID); }
        }

        /// <summary>
        /// Links the new transmitter to this meter by copying ID into its MeterID.
        /// </summary>
        public Transmitter NewTransmitter() {
            Transmitter transmitter = PgTables.Transmitters.New();
            transmitter.MeterID = ID;
            return transmitter;
        }

        /// <summary>
        /// Returns the first ID the query yields, so at most one is used, and returns Guid.Empty
        /// when there is none.
        /// </summary>
        public Guid TransmitterID {
            get { foreach(Guid id in PgTables.Transmitters.GetIdsByForeignId(foreignIdName, ID)) { return id; } return Guid.Empty; }
        }

        /// <summary>
        /// Returns the first match. When there is none it returns a newly constructed Transmitter
        /// rather than null.
        /// </summary>
        public Transmitter Transmitter {
            get { foreach(Transmitter foreign in PgTables.Transmitters.GetByForeignId(foreignIdName, ID)) { return foreign; } return new Transmitter(); }
        }

        /// <summary>
        /// Removes every transmitter whose MeterID equals this meter's ID.
        /// </summary>
        public void DeleteTransmitter() {
            PgTables.Transmitters.DeleteByForeignId(foreignIdName, ID);
        }
        #endregion
         #endregion
    }

    public class Meters : PgTable<Meter, Guid> {

        #region Methods

        public Meters() : base() {
        }

        #region SchemaCheck
        /// <summary>
        /// The foreign keys require the Unit, UtilityType and MeterModel tables to exist first.
        /// Deleting a unit cascades to its meters, but deleting a utility type or model that meters
        /// still use fails.
        /// </summary>
        public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction) {
            if (version < SchemaVersions.InitialVersion) {
                new NpgsqlCommand(@"CREATE TABLE Meter (
                                        ID UUID NOT NULL PRIMARY KEY,
                                        Modified TIMESTAMP NOT NULL DEFAULT now(),
                                        UnitID UUID NOT NULL REFERENCES Unit(ID) ON DELETE CASCADE,
                                        UtilityTypeID SMALLINT NOT NULL REFERENCES UtilityType(ID),
                                        InitialMeterReading DOUBLE PRECISION NOT NULL,
                                        MeterModelID SMALLINT NOT NULL REFERENCES MeterModel(ID),
                                        CountFactor DOUBLE PRECISION NOT NULL,
                                        Note TEXT NULL,
                                        Location TEXT NULL,
                                        SerialNumber TEXT NULL);", committer, xaction).ExecuteNonQuery();
                // Each foreign-key column gets its own index.
                new NpgsqlCommand(@"CREATE INDEX Meter_UnitID ON Meter(UnitID);", committer, xaction).ExecuteNonQuery();
                new NpgsqlCommand(@"CREATE INDEX UtilityType_UtilityTypeID ON Meter(UtilityTypeID);", committer, xaction).ExecuteNonQuery();
                new NpgsqlCommand(@"CREATE INDEX MeterModel_MeterModelID ON Meter(MeterModelID);", committer, xaction).ExecuteNonQuery();
            }
        }
        #endregion
        #endregion
    }
}
