/* CheckInState.cs
 * A table that knows about the state of what's checking into the system
 */
using System;
using System.Data;
using System.Collections.Generic;
using Npgsql;
using Zenvatec.TapWatch.LoggerWare.PgDatabase;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    /// <summary>
    /// Maps one row of the check-in table to fields. Initialize reads a database row into the
    /// fields by column position, and Fill copies the fields into the parameters that
    /// ColumnParameters creates, matching them by name. The Kind field picks which lookup table the
    /// helper accessors search.
    /// </summary>
    public class CheckInState : IPgRow {
        /// <summary>
        /// The numeric values are what is stored in the SMALLINT Kind column. CheckInStates also
        /// uses each member's name as the name of the matching device table.
        /// </summary>
        public enum Kinds { Gateway = 1, Repeater = 2, Transmitter = 3 }

        /// <summary>
        /// The declaration order sets the order of ColumnNames, and the zero-based position of each
        /// member matches the reader index used in Initialize (SerialNumber 0 through
        /// HadExceptionDuringPeriod 18).
        /// </summary>
        private enum Columns {

            SerialNumber, Kind, FirstHop, HopCount, SubmeterCount, FlowCount,
            IsTamper, IsBatteryLow, IsReset, IsInactive, IsJammed, IsNoAC,
            IsRapid, IsAsleep, RfSignalLevel, RfSignalMargin,
            LastHeard, GatewayPort, HadExceptionDuringPeriod
        }

        /// <summary>
        /// Modified is given the value 19 so it follows the 19 writable columns, which matches
        /// index 19 in Initialize.
        /// </summary>
        private enum ReadOnlyColumns { Modified = 19 }

        /// <summary>
        /// A value of 0 means "no serial number": Fill writes it as NULL, and Initialize turns a
        /// NULL back into 0.
        /// </summary>
        public int SerialNumber;                 //PK
        public Kinds? Kind;
        public int? FirstHop;
        public short? HopCount;
        public int? SubmeterCount;
        public short? FlowCount;
        public bool IsTamper;
        public bool IsBatteryLow;
        public bool IsReset;
        public bool IsInactive;
        public bool IsJammed;
        public bool IsNoAC;

        public bool IsRapid;
        public bool IsAsleep;
        public short? RfSignalLevel;
        public short? RfSignalMargin;
        /// <summary>
        /// DateTime.MinValue means "never heard". Fill writes it as NULL and Initialize turns a
        /// NULL back into it.
        /// </summary>
        public DateTime LastHeard;
        public short? GatewayPort;
        public bool HadExceptionDuringPeriod;

        #region Table Setup

        /// <summary>
        /// Leaves the nullable fields null and Modified at its default, so a new row reads as
        /// unknown rather than zero in those columns.
        /// </summary>
        public CheckInState() {
            SerialNumber = 0; Kind = null;
            IsTamper = false; IsBatteryLow = false; IsReset = false;
            IsInactive = false; IsJammed = false; IsNoAC = false;
            IsRapid = false; IsAsleep = false;
            LastHeard = DateTime.MinValue;
            HadExceptionDuringPeriod = false;
        }

        /// <summary>
        /// The table name comes from the runtime type name, so a subclass would point at a table
        /// named after itself.
        /// </summary>
        public string TableName { get { return GetType().Name; } }
        public string IdName { get { return Columns.SerialNumber.ToString(); } }
        public string KindName { get { return Columns.Kind.ToString(); } }
        /// <summary>
        /// A one-element array that holds the serial number column name.
        /// </summary>
        public string[] ForeignIdNames { get { var result = new string[1]; result[0] = IdName; return result; } }
        /// <summary>
        /// Returns the writable columns in declaration order, without Modified.
        /// </summary>
        public string[] ColumnNames { get { return Enum.GetNames(typeof(Columns)); } }
        public string[] ReadOnlyColumnNames { get { return Enum.GetNames(typeof(ReadOnlyColumns)); } }

        /// <summary>
        /// Each call creates a new unbound parameter named after the serial number column. Its
        /// value is set later by Fill.
        /// </summary>
        public NpgsqlParameter IdParameter {
            get { return new NpgsqlParameter(Columns.SerialNumber.ToString(), DbType.Int32); }
        }

        /// <summary>
        /// Builds one parameter for each Columns member. Fill looks these up by name, so every name
        /// added here must also be set in Fill, and the reverse. Kind is declared Int16 to match
        /// its SMALLINT storage.
        /// </summary>
        public NpgsqlParameter[] ColumnParameters {
            get {
                var result = new List<NpgsqlParameter>();
                result.Add(IdParameter);

                result.Add(new NpgsqlParameter(Columns.Kind.ToString(), DbType.Int16));
                result.Add(new NpgsqlParameter(Columns.FirstHop.ToString(), DbType.Int32));
                result.Add(new NpgsqlParameter(Columns.HopCount.ToString(), DbType.Int16));
                result.Add(new NpgsqlParameter(Columns.SubmeterCount.ToString(), DbType.Int32));
                result.Add(new NpgsqlParameter(Columns.FlowCount.ToString(), DbType.Int16));
                result.Add(new NpgsqlParameter(Columns.IsTamper.ToString(), DbType.Boolean));
                result.Add(new NpgsqlParameter(Columns.IsBatteryLow.ToString(), DbType.Boolean));
                result.Add(new NpgsqlParameter(Columns.IsReset.ToString(), DbType.Boolean));
                result.Add(new NpgsqlParameter(Columns.IsInactive.ToString(), DbType.Boolean));
                result.Add(new NpgsqlParameter(Columns.IsJammed.ToString(), DbType.Boolean));
                result.Add(new NpgsqlParameter(Columns.IsNoAC.ToString(), DbType.Boolean));

                result.Add(new NpgsqlParameter(Columns.IsRapid.ToString(), DbType.Boolean));
                result.Add(new NpgsqlParameter(Columns.IsAsleep.ToString(), DbType.Boolean));
    
                result.Add(new NpgsqlParameter(Columns.RfSignalLevel.ToString(), DbType.Int16));
                result.Add(new NpgsqlParameter(Columns.RfSignalMargin.ToString(), DbType.Int16));
                result.Add(new NpgsqlParameter(Columns.LastHeard.ToString(), DbType.DateTime));
                result.Add(new NpgsqlParameter(Columns.GatewayPort.ToString(), DbType.Int16));
                result.Add(new NpgsqlParameter(Columns.HadExceptionDuringPeriod.ToString(), DbType.Boolean));
                
                // No read-only columns

                return result.ToArray();
            }
        }

        /// <summary>
        /// Does nothing. The constructor already sets every field's starting value.
        /// </summary>
        public void Defaults() { }

        /// <summary>
        /// Reads by position, not by name, so the row must list the columns in Columns order with
        /// Modified at index 19. Adding a column means updating both enums and these indexes
        /// together.
        /// </summary>
        public void Initialize(NpgsqlDataReader row) {
            SerialNumber = row.IsDBNull( 0) ? 0 : row.GetInt32( 0);
            // The SMALLINT is cast straight to the enum. A stored value outside 1 to 3 gives an
            // unnamed Kinds value, so none of the helper accessors match it.
            Kind = row.IsDBNull(1) ? (Kinds?)null : (Kinds?)row.GetInt16(1);
            FirstHop = row.IsDBNull(2) ? (int?)null : row.GetInt32(2);
            HopCount = row.IsDBNull(3) ? (short?)null : row.GetInt16(3);
            SubmeterCount = row.IsDBNull(4) ? (int?)null : row.GetInt32(4);
            FlowCount = row.IsDBNull(5) ? (short?)null : row.GetInt16(5);
            // A NULL flag reads as false, so a missing value and an explicit false look the same
            // after loading.
            IsTamper = row.IsDBNull( 6) ? false : row.GetBoolean( 6);
            IsBatteryLow = row.IsDBNull( 7) ? false : row.GetBoolean( 7);
            IsReset = row.IsDBNull( 8) ? false : row.GetBoolean( 8);
            IsInactive = row.IsDBNull( 9) ? false : row.GetBoolean( 9);
            IsJammed = row.IsDBNull(10) ? false : row.GetBoolean(10);
            IsNoAC = row.IsDBNull(11) ? false : row.GetBoolean(11);

            IsRapid = row.IsDBNull(12) ? false : row.GetBoolean(12);
            IsAsleep = row.IsDBNull(13) ? false : row.GetBoolean(13);
            RfSignalLevel = row.IsDBNull(14) ? (short?)null : row.GetInt16(14);
            RfSignalMargin = row.IsDBNull(15) ? (short?)null : row.GetInt16(15);
            // For example, a NULL LastHeard loads as DateTime.MinValue, and Fill would write it
            // back as NULL again.
            LastHeard = row.IsDBNull(16) ? DateTime.MinValue : row.GetDateTime(16);
            GatewayPort = row.IsDBNull(17) ? (short?)null : row.GetInt16(17);
            HadExceptionDuringPeriod = row.IsDBNull(18) ? false : row.GetBoolean(18);
            // Modified is only ever set here. It is not in ColumnParameters or Fill, so writes
            // leave its value to the database.
            Modified         = row.IsDBNull(19) ? DateTime.MinValue : row.GetDateTime(19);
        }

        /// <summary>
        /// Expects a collection that already holds every name from ColumnParameters. A missing name
        /// makes the indexer fail before any later values are set.
        /// </summary>
        public void Fill(NpgsqlParameterCollection parameters) {
            // A serial number of 0 is sent as NULL.
            parameters[Columns.SerialNumber.ToString()].Value = SerialNumber == 0 ? DBNull.Value : (object)SerialNumber;
            // The cast to short makes the parameter value match the Int16 type declared in
            // ColumnParameters. For example, Repeater is sent as 2.
            parameters[Columns.Kind.ToString()].Value = (Kind == null) ? DBNull.Value : (object)(short)Kind;
            parameters[Columns.FirstHop.ToString()].Value = (FirstHop == null) ? DBNull.Value : (object)FirstHop;
            parameters[Columns.HopCount.ToString()].Value = (HopCount == null) ? DBNull.Value : (object)HopCount;
            parameters[Columns.SubmeterCount.ToString()].Value = (SubmeterCount == null) ? DBNull.Value : (object)SubmeterCount;
            parameters[Columns.FlowCount.ToString()].Value = (FlowCount == null) ? DBNull.Value : (object)FlowCount;
            parameters[Columns.IsTamper.ToString()].Value = IsTamper;
            parameters[Columns.IsBatteryLow.ToString()].Value = IsBatteryLow;
            parameters[Columns.IsReset.ToString()].Value = IsReset;
            parameters[Columns.IsInactive.ToString()].Value = IsInactive;
            parameters[Columns.IsJammed.ToString()].Value = IsJammed;
            parameters[Columns.IsNoAC.ToString()].Value = IsNoAC;

            parameters[Columns.IsRapid.ToString()].Value = IsRapid;
            parameters[Columns.IsAsleep.ToString()].Value = IsAsleep;
            parameters[Columns.RfSignalLevel.ToString()].Value = (RfSignalLevel == null) ? DBNull.Value : (object)RfSignalLevel;
            parameters[Columns.RfSignalMargin.ToString()].Value = (RfSignalMargin == null) ? DBNull.Value : (object)RfSignalMargin;
            // The MinValue sentinel is turned into NULL here instead of being sent as a real
            // timestamp.
            parameters[Columns.LastHeard.ToString()].Value = (LastHeard == DateTime.MinValue) ? DBNull.Value : (object)LastHeard;
            parameters[Columns.GatewayPort.ToString()].Value = (GatewayPort == null) ? DBNull.Value : (object)GatewayPort;
            parameters[Columns.HadExceptionDuringPeriod.ToString()].Value = HadExceptionDuringPeriod;
            //No read-only columns
        }

        //Helper accessors
        public Gateway Gateway {
            // A kind other than Gateway gives a new, empty Gateway instead of searching the table,
            // so callers can read from the result without first checking Kind.
            get {
                if (Kind == Kinds.Gateway) return PgTables.Gateways.GetBySerialNumber(SerialNumber);
                return new Gateway();     //Total faux gateway with a zero communication port
            }
        }
        public Repeater Repeater {
            // Works the same way as Gateway, but for Kinds.Repeater and the repeater table.
            get {
                if (Kind == Kinds.Repeater) return PgTables.Repeaters.GetBySerialNumber(SerialNumber);
                return new Repeater();    //Total faux repeater with a zero communication port
            }
        }
        public Transmitter Transmitter {
            // Works the same way as Gateway, but for Kinds.Transmitter and the transmitter table.
            get {
                if (Kind == Kinds.Transmitter) return PgTables.Transmitters.GetBySerialNumber(SerialNumber);
                return new Transmitter(); //Total faux transmitter with a zero communication port
            }
        }
        /// <summary>
        /// Unlike the Gateway property, this one does not depend on Kind. It uses the stored
        /// GatewayPort as the id for the gateway lookup.
        /// </summary>
        public Gateway LastHeardGateway {
            get {
                if (GatewayPort == null) return new Gateway(); //Total faux gateway with a zero communication port
                // The port number is passed as the gateway's id, so a port value with no matching
                // gateway id gives whatever GetById returns for a missing id.
                return PgTables.Gateways.GetById(GatewayPort.Value);
            }
        }

        //Helper modified
        public DateTime Modified { get; internal set; }

        #endregion

    }

    /******************
     * CheckInStates  *
     ******************/

    public class CheckInStates : PgTable<CheckInState, int> {

        /// <summary>
        /// One SELECT for each Kinds name, keyed by that name. It is built once in the constructor
        /// and run through idReader.
        /// </summary>
        private Dictionary<string, NpgsqlCommand> checkUps;
        /// <summary>
        /// One DELETE for each Kinds name. Each is given a connection and transaction only between
        /// preCommit and postCommit.
        /// </summary>
        private Dictionary<string, NpgsqlCommand> cleanUps;

        public CheckInStates() {
            // {0} is the device table named after a Kinds member, {1} is the id column, and {2} is
            // this table. With SerialNumber and CheckInState, Gateway becomes: SELECT SerialNumber
            // FROM Gateway WHERE SerialNumber NOT IN (SELECT SerialNumber FROM CheckInState) AND
            // SerialNumber IS NOT NULL.
            string checkUpFormat = "SELECT {1} FROM {0} WHERE {1} NOT IN (SELECT {1} FROM {2}) AND {1} IS NOT NULL";

            //checkUps maintains a dictionary
            //Each command returns all serial numbers listed in this given kind where there isn't a record of them in the associated table
            checkUps = new Dictionary<string, NpgsqlCommand>();
            // The enum names become table names in the SQL, so renaming a Kinds member also
            // changes which table is queried.
            foreach (string name in Enum.GetNames(typeof(CheckInState.Kinds)))
                checkUps[name] = new NpgsqlCommand(string.Format(checkUpFormat, name, schema.IdName, schema.TableName));

            //cleanUps maintains a dictionary
            //Each command removes all records that match the SN and Kind, but don't show up in the associated table
            string cleanUpFormat = "DELETE FROM {0} WHERE {1} = {2} AND {3} NOT IN (SELECT {4} FROM {5} WHERE {4} IS NOT NULL)";
            // The inner IS NOT NULL is needed: if the subquery returned a NULL, NOT IN would
            // evaluate to unknown for every row, and nothing would be deleted.
            cleanUps = new Dictionary<string, NpgsqlCommand>();
            foreach (string name in Enum.GetNames(typeof(CheckInState.Kinds))) {
                // Parsing the name back gets the numeric value that the WHERE clause compares
                // against the Kind column, for example 3 for Transmitter.
                CheckInState.Kinds kind = (CheckInState.Kinds)Enum.Parse(typeof(CheckInState.Kinds), name);
                // An example for Repeater (2): DELETE FROM CheckInState WHERE Kind = 2 AND
                // SerialNumber NOT IN (SELECT SerialNumber FROM Repeater WHERE SerialNumber IS NOT
                // NULL). The id column name is assumed to be the same in both tables.
                cleanUps[name] = new NpgsqlCommand(string.Format(cleanUpFormat, schema.TableName, schema.KindName, (int)kind, schema.IdName, schema.IdName, name));
            }

        }

        //Returns IDs of 'backup storage' serial numbers that aren't already in this store
        public IEnumerable<int> CheckUp(CheckInState.Kinds kind) {
            // Wraps the prepared command in an idReader, which produces the values of the id
            // column.
            return new idReader(checkUps[kind.ToString()], schema.IdName);
        }

        //Do 'Any'-style check up...  
        public bool CheckUpAny(CheckInState.Kinds kind) {
            // Returns false when the query returns no ids, and true as soon as it reads the first
            // one.
            bool found = false;
            foreach (int id in CheckUp(kind)) { found = true; break; } //"break" since one match is enough
            if (found == true) return true;
            return false;
        }

        //Removes items from this table for which they don't have the corresponding Kind/Serial number in the the associated kind table
        public void CleanUp(CheckInState.Kinds kind, bool commit) {
            // The deletion is only queued. IdName here holds the kind name, not a column name, and
            // otherAction uses it as the key into cleanUps. With commit false, it runs at the next
            // CommitChanges.
            actionsToTake.Add(new PgTableActionDetails<CheckInState, int>() { 
                            Action = PgTableActions.CleanUpCheckInStates, IdName = kind.ToString() });
            if (commit) CommitChanges();
        }

        protected override void preCommit(NpgsqlConnection committer, NpgsqlTransaction xaction) {
            // Attaches every cleanup command, not just the queued kinds, so that any queued action
            // can run inside the commit's transaction.
            foreach (string name in cleanUps.Keys) { cleanUps[name].Connection = committer; cleanUps[name].Transaction = xaction; }
        }

        protected override int otherAction(PgTableActionDetails<CheckInState, int> details) {
            // Returns the number of rows the DELETE removed. Any other action adds 0 here.
            if (details.Action == PgTableActions.CleanUpCheckInStates) { return cleanUps[details.IdName].ExecuteNonQuery(); }
            return 0;
        }

        protected override void postCommit(bool success) {
            // Detaches the commands whether or not the commit succeeded, so the stored commands
            // keep no reference to a finished connection.
            foreach (string name in cleanUps.Keys) { cleanUps[name].Connection = null; cleanUps[name].Transaction = null; }
        }

        #region Table Setup

        /// <summary>
        /// Runs each upgrade block whose release is newer than the given version. A database below
        /// REL130415 gets all three blocks in order. Every command joins the caller's transaction,
        /// so a failure in one step can be rolled back along with the others.
        /// </summary>
        public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction) {
            // Creates the original table. It does not yet have IsRapid, IsAsleep, FlowCount or
            // GatewayPort, which are added by the later blocks.
            if (version < SchemaVersions.REL130415) {
                new NpgsqlCommand(@"CREATE TABLE CheckInState (
                                        SerialNumber INT NOT NULL PRIMARY KEY,
                                        Modified TIMESTAMP NOT NULL DEFAULT now(),
                                        Kind SMALLINT NOT NULL,
                                        FirstHop INT NULL,
                                        HopCount SMALLINT NULL,
                                        SubmeterCount INT NULL,
                                        IsTamper BOOLEAN NOT NULL,
                                        IsBatteryLow BOOLEAN NOT NULL,
                                        IsReset BOOLEAN NOT NULL,
                                        IsInactive BOOLEAN NOT NULL,
                                        IsJammed BOOLEAN NOT NULL,
                                        IsNoAC BOOLEAN NOT NULL,
                                        RFSignalLevel SMALLINT NULL,
                                        RFSignalMargin SMALLINT NULL,
                                        LastHeard TIMESTAMP NOT NULL,
                                        HadExceptionDuringPeriod BOOLEAN NOT NULL);", committer, xaction).ExecuteNonQuery();
                new NpgsqlCommand(@"CREATE INDEX CheckInState_SerialNumber ON CheckInState(SerialNumber);", committer, xaction).ExecuteNonQuery();
                new NpgsqlCommand(@"CREATE INDEX CheckInState_Modified ON CheckInState(Modified);", committer, xaction).ExecuteNonQuery();
            }
            // The new flags get DEFAULT FALSE so that existing rows meet NOT NULL. FlowCount is
            // nullable, so existing rows read as null.
            if (version < SchemaVersions.REL130620) {
                new NpgsqlCommand(@"ALTER TABLE CheckInState ADD COLUMN IsRapid BOOLEAN NOT NULL DEFAULT FALSE;", committer, xaction).ExecuteNonQuery();
                new NpgsqlCommand(@"ALTER TABLE CheckInState ADD COLUMN IsAsleep BOOLEAN NOT NULL DEFAULT FALSE;", committer, xaction).ExecuteNonQuery();
                new NpgsqlCommand(@"ALTER TABLE CheckInState ADD COLUMN FlowCount SMALLINT NULL;", committer, xaction).ExecuteNonQuery();
            }
            //REL131202 -- nothing
            if (version < SchemaVersions.REL140114) {
                // GatewayPort is nullable, so rows from before this change load with a null port,
                // and LastHeardGateway returns an empty Gateway for them.
                new NpgsqlCommand(@"ALTER TABLE CheckInState ADD COLUMN GatewayPort SMALLINT NULL;", committer, xaction).ExecuteNonQuery();
            }
            // REL140711 -- nothing
        }
        #endregion
    }

}
