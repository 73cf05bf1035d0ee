/*
 * Maps the repeater table and keeps related check-in state in step with it. Repeater uses the same
 * sentinel-to-NULL convention as the other row types, with a serial number of 0 meaning none. The
 * serial number, not the GUID key, links a repeater to its check-in state and exception rows.
 * Repeaters adds a lookup by serial number built from the base select, and it hooks the commit
 * cycle: preCommit records whether any queued action deletes rows, and postCommit then asks the
 * check-in states table to clean up repeater entries after a successful commit.
 */
using Npgsql;
using NpgsqlTypes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    public class Repeater : IPgRow {

        #region Public Fields

        public Guid ID { get; set; }
        public short NetworkModelID;
        public string Comments;
        public string Location;
        /// <summary>
        /// 0 means no serial number and is stored as NULL. Because PostgreSQL lets a UNIQUE column
        /// hold many NULLs, many repeaters can lack a serial number without conflict.
        /// </summary>
        public int SerialNumber { get; set; }
        public DateTime Modified { get; internal set; }
        #endregion

        #region Methods

        public Repeater() : base() { //DB record constructor
            ID = Guid.Empty;
            NetworkModelID = Int16.MinValue;
            SerialNumber = 0;
        }

        #region schema getters and helpers
        public string TableName {
            get { return GetType().Name; }
        }
        public string IdName {
            get { return Columns.ID.ToString(); }
        }
        /// <summary>
        /// Gives "SerialNumber", the column name used to find exception rows tied to this repeater.
        /// </summary>
        public string SerialNumberName {
            get { return Columns.SerialNumber.ToString(); }
        }
        public string[] ForeignIdNames {
            get { return new string[] {
                                Columns.NetworkModelID.ToString()
            }; }
        }
        public string[] ColumnNames {
            get { return Enum.GetNames(typeof(Columns)); }
        }
        public string[] ReadOnlyColumnNames {
            get { return Enum.GetNames(typeof(ReadOnlyColumns)); }
        }
        private enum Columns {
            ID,
            NetworkModelID,
            Comments,
            Location,
            SerialNumber
        }
        private enum ReadOnlyColumns {
            /// <summary>
            /// Set to 5 so that Modified follows the five Columns members at reader ordinal 5.
            /// </summary>
            Modified = 5
        }
        #endregion

        #region basic ops 
        public NpgsqlParameter IdParameter {
            get { return new NpgsqlParameter(Columns.ID.ToString(), DbType.Guid); }
        }
        public NpgsqlParameter[] ColumnParameters {
            get {
                List<NpgsqlParameter> parameters = new List<NpgsqlParameter>();
                parameters.Add(IdParameter);
                parameters.Add(new NpgsqlParameter(Columns.NetworkModelID.ToString(), DbType.Int16));
                parameters.Add(new NpgsqlParameter(Columns.Comments.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.Location.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.SerialNumber.ToString(), DbType.Int32));
                return parameters.ToArray();
            }
        }
        #endregion

        #region convserion to/from NpgsqlReader
        /// <summary>
        /// SerialNumber is left at 0, so a defaulted repeater is saved with a NULL serial number
        /// until one is assigned.
        /// </summary>
        public void Defaults() {
            ID = Guid.NewGuid();
            NetworkModelID = 5;
        }

        /// <summary>
        /// Reads by position, so the columns must arrive in Columns order followed by Modified. A
        /// NULL serial number becomes 0.
        /// </summary>
        public void Initialize(NpgsqlDataReader row) {
            ID = row.IsDBNull(0) ? Guid.Empty : row.GetGuid(0);
            NetworkModelID = row.IsDBNull(1) ? Int16.MinValue : row.GetInt16(1);
            Comments = row.IsDBNull(2) ? null : row.GetString(2);
            Location = row.IsDBNull(3) ? null : row.GetString(3);
            SerialNumber = row.IsDBNull(4) ? 0 : row.GetInt32(4);
            Modified = row.IsDBNull(5) ? DateTime.MinValue : row.GetDateTime(5);
        }

        public void Fill(NpgsqlParameterCollection parameters) {
            parameters[Columns.ID.ToString()].Value = (ID == Guid.Empty ? DBNull.Value : (object)ID);
            parameters[Columns.NetworkModelID.ToString()].Value = (NetworkModelID == Int16.MinValue ? DBNull.Value : (object)NetworkModelID);
            parameters[Columns.Comments.ToString()].Value = (string.IsNullOrEmpty(Comments) ? DBNull.Value : (object)Comments);
            parameters[Columns.Location.ToString()].Value = (string.IsNullOrEmpty(Location) ? DBNull.Value : (object)Location);
            parameters[Columns.SerialNumber.ToString()].Value = (SerialNumber == 0 ? DBNull.Value : (object)SerialNumber);
        }
        #endregion

        #region db query helpers
        public TapWatchProperty TapWatchProperty {
            get { return PgTables.TapWatchProperties.FirstOrDefault(); }
        }
        public NetworkModel NetworkModel {
            get { return PgTables.NetworkModels.GetById(NetworkModelID); }
        }
        /// <summary>
        /// Creates a check-in state keyed by this repeater's serial number and marked with the
        /// Repeater kind.
        /// </summary>
        public CheckInState NewCheckInState() {
            CheckInState state = PgTables.CheckInStates.New();
            state.SerialNumber = SerialNumber;
            state.Kind = CheckInState.Kinds.Repeater;
            return state;
        }

        /// <summary>
        /// Check-in states use the serial number as their ID, so a repeater with serial 0 looks up
        /// ID 0.
        /// </summary>
        public CheckInState CheckInState {
            get { return PgTables.CheckInStates.GetById(SerialNumber); }
        }

        public void DeleteCheckInState() {
            PgTables.CheckInStates.DeleteById(SerialNumber);
        }

        /// <summary>
        /// Exception here is this namespace's row type, not System.Exception, as New, SerialNumber
        /// and Kind show. It is linked by serial number.
        /// </summary>
        public Exception NewException() {
            Exception exception = PgTables.Exceptions.New();
            exception.SerialNumber = SerialNumber;
            exception.Kind = Exception.Kinds.Repeater;
            return exception;
        }

        /// <summary>
        /// Matches exception rows whose SerialNumber column equals this repeater's serial number.
        /// </summary>
        public IEnumerable<long> ExceptionIDs {
            get { return PgTables.Exceptions.GetIdsByForeignId(SerialNumberName, SerialNumber); }
        }

        public long ExceptionCount {
            get { return PgTables.Exceptions.GetCountByForeignId(SerialNumberName, SerialNumber); }
        }

        public IEnumerable<Exception> Exceptions {
            get { return PgTables.Exceptions.GetByForeignId(SerialNumberName, SerialNumber); }
        }

        public void DeleteExceptions() {
            PgTables.Exceptions.DeleteByForeignId(SerialNumberName, SerialNumber);
        }
        #endregion

        #endregion
    }

    public class Repeaters : PgTable<Repeater, Guid> {
        /// <summary>
        /// A reusable select filtered by serial number, built once in the constructor. Each call to
        /// GetBySerialNumber overwrites its parameter value.
        /// </summary>
        NpgsqlCommand getBySerialNumber;
        /// <summary>
        /// Set by preCommit when the pending actions include a delete, then read and cleared by
        /// postCommit.
        /// </summary>
        bool cleanupNeed;

        #region Methods

        public Repeaters() : base() {
            // Takes the base select text, removes everything from ORDER BY to the end of that
            // line, and appends "WHERE SerialNumber = @SerialNumber". If the base text ends with
            // an ORDER BY clause, this puts the WHERE right after the FROM part.
            getBySerialNumber = new NpgsqlCommand(System.Text.RegularExpressions.Regex.Replace(rows.CommandText, @"ORDER BY.*", string.Empty) + string.Format(" WHERE {0} = @{0}", schema.SerialNumberName));
            getBySerialNumber.Parameters.Add(new NpgsqlParameter(schema.SerialNumberName, DbType.Int32));
            cleanupNeed = false;
        }

        /// <summary>
        /// Returns the first row for that serial number. When none exists it returns a new Repeater
        /// whose ID is Guid.Empty, which callers can test.
        /// </summary>
        public Repeater GetBySerialNumber(int serialNumber) {
            getBySerialNumber.Parameters[schema.SerialNumberName].Value = serialNumber;
            foreach (Repeater repeater in new rowReader(getBySerialNumber)) { return repeater; }
            return new Repeater();
        }

        #region SchemaCheck
        /// <summary>
        /// Scans the queued actions before the commit and stops at the first Delete, DeleteAll or
        /// DeleteByForeignId.
        /// </summary>
        protected override void preCommit(NpgsqlConnection committer, NpgsqlTransaction xaction) {
            foreach (PgTableActionDetails<Repeater, Guid> details in actionsToTake)
                if (details.Action == PgTableActions.Delete || details.Action == PgTableActions.DeleteAll || details.Action == PgTableActions.DeleteByForeignId) {
                    cleanupNeed = true;
                    break;
                }
        }

        /// <summary>
        /// Cleans up repeater check-in states only after a successful commit that included a
        /// delete. The flag is cleared in every case, so a failed commit does not carry it into the
        /// next one.
        /// </summary>
        protected override void postCommit(Boolean success) {
            if (success && cleanupNeed) { PgTables.CheckInStates.CleanUp(CheckInState.Kinds.Repeater, true); }
            cleanupNeed = false;
        }
        /// <summary>
        /// The column order in the CREATE statement differs from Columns, so reads rely on the
        /// select naming its columns.
        /// </summary>
        public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction) {
            if (version < SchemaVersions.InitialVersion) {
                new NpgsqlCommand(@"CREATE TABLE Repeater (
                                      ID UUID NOT NULL PRIMARY KEY,
                                      Modified TIMESTAMP NOT NULL DEFAULT now(),
                                      NetworkModelID SMALLINT NOT NULL REFERENCES NetworkModel(ID),
                                      Comments TEXT NULL,
                                      Location TEXT NULL,
                                      SerialNumber INT NULL UNIQUE);", committer, xaction).ExecuteNonQuery();
                new NpgsqlCommand(@"CREATE INDEX Repeater_NetworkModelID ON Repeater(NetworkModelID);", committer, xaction).ExecuteNonQuery();
                new NpgsqlCommand(@"CREATE INDEX Repeater_SerialNumber ON Repeater(SerialNumber);", committer, xaction).ExecuteNonQuery();
            }
            //No version changes as yet
        }
        #endregion
        #endregion
    }
}
