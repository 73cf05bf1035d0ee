/*
 * Maps one row of the RepeaterState view, which is a repeater joined to its optional check-in
 * record, into a read-only object keyed by a Guid. Initialize reads each column by ordinal and
 * replaces NULLs with Guid.Empty, Int16.MinValue, 0, DateTime.MinValue or false, while the hop and
 * signal values stay nullable. The Repeater and CheckInState properties rebuild separate objects
 * from the flat row. The other members query PgTables collections by NetworkModelID, GatewayPort
 * or SerialNumber. Nothing is written back, since ColumnNames, ColumnParameters and Fill are all
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Npgsql;
using System.Linq;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    public class RepeaterState : IPgRow {
        #region Read-Only Columns
        /// <summary>
        /// Members double as reader ordinals in Initialize and as the names that
        /// ReadOnlyColumnNames returns, so their order must equal the column order of the
        /// RepeaterStates view. Adding a member in the middle moves every later index.
        /// </summary>
        private enum ReadOnlyColumns {
            ID,
            Modified,
            NetworkModelID,
            Comments,
            Location,
            SerialNumber,
            CheckInNotEmpty,
            CheckInModified,
            FirstHop,
            HopCount,
            IsTamper,
            IsBatteryLow,
            IsReset,
            IsInactive,
            IsJammed,
            IsNoAC,
            RfSignalLevel,
            RfSignalMargin,
            LastHeard,
            GatewayPort,
            HadExceptionDuringPeriod
        }
        #endregion

        #region IPgRow Methods as well as some additional fields and properties
        /// <summary>
        /// Comments and Location are not set here and stay null. checkInNotEmpty starts true, so
        /// CheckInState on an uninitialized object returns a filled record built from these
        /// defaults.
        /// </summary>
        public RepeaterState() {
            ID = Guid.Empty;
            NetworkModelID = Int16.MinValue;
            SerialNumber = 0;
            this.checkInNotEmpty = true;
            IsTamper = false;
            IsBatteryLow = false;
            IsReset = false;
            IsInactive = false;
            IsJammed = false;
            IsNoAC = false;
            LastHeard = DateTime.MinValue;
            HadExceptionDuringPeriod = false;
        }

        public string TableName { get { return GetType().Name; } }
        public string IdName { get { return ReadOnlyColumns.ID.ToString(); } }
        public string SerialNumberName { get { return ReadOnlyColumns.SerialNumber.ToString(); } }
        public string[] ForeignIdNames { get { return new string[] { ReadOnlyColumns.NetworkModelID.ToString() }; } }
        public string[] ColumnNames { get { return new string[] {}; } }
        public string[] ReadOnlyColumnNames { get { return Enum.GetNames(typeof(ReadOnlyColumns)); } }
        /// <summary>
        /// Typed as Guid, matching the ID column and the Guid key of RepeaterStates.
        /// </summary>
        public NpgsqlParameter IdParameter { get { return new NpgsqlParameter(ReadOnlyColumns.ID.ToString(), DbType.Guid); } }
        public NpgsqlParameter[] ColumnParameters { get { return new NpgsqlParameter[] {
               }; } }

        /// <summary>
        /// Each call draws a fresh Guid, so calling it twice gives two different IDs; only ID and
        /// NetworkModelID change.
        /// </summary>
        public void Defaults() {
            this.ID = Guid.NewGuid();
            NetworkModelID = 5;
        }
        public void Initialize(NpgsqlDataReader row) {
            ID = (row.IsDBNull((int)ReadOnlyColumns.ID)) ? Guid.Empty : row.GetGuid((int)ReadOnlyColumns.ID);
            NetworkModelID = (row.IsDBNull((int)ReadOnlyColumns.NetworkModelID)) ? System.Int16.MinValue : row.GetInt16((int)ReadOnlyColumns.NetworkModelID);
            Comments = (row.IsDBNull((int)ReadOnlyColumns.Comments)) ? null : row.GetString((int)ReadOnlyColumns.Comments);
            Location = (row.IsDBNull((int)ReadOnlyColumns.Location)) ? null : row.GetString((int)ReadOnlyColumns.Location);
            SerialNumber = (row.IsDBNull((int)ReadOnlyColumns.SerialNumber)) ? 0 : row.GetInt32((int)ReadOnlyColumns.SerialNumber);
            Modified = (row.IsDBNull((int)ReadOnlyColumns.Modified)) ? DateTime.MinValue : row.GetDateTime((int)ReadOnlyColumns.Modified);
            // Only NULL versus non-NULL matters here. The view aliases CheckInState.SerialNumber,
            // which the LEFT JOIN leaves NULL for a repeater with no check-in row; the flags below
            // then read as false and LastHeard as DateTime.MinValue.
            checkInNotEmpty = !(row.IsDBNull((int)ReadOnlyColumns.CheckInNotEmpty));
            // Hop and signal columns keep NULL as null instead of a sentinel, so a missing reading
            // stays distinct from 0.
            FirstHop = (row.IsDBNull((int)ReadOnlyColumns.FirstHop)) ? (Int32?)null : row.GetInt32((int)ReadOnlyColumns.FirstHop);
            HopCount = (row.IsDBNull((int)ReadOnlyColumns.HopCount)) ? (Int16?)null : row.GetInt16((int)ReadOnlyColumns.HopCount);
            IsTamper = (row.IsDBNull((int)ReadOnlyColumns.IsTamper)) ? false : row.GetBoolean((int)ReadOnlyColumns.IsTamper);
            IsBatteryLow = (row.IsDBNull((int)ReadOnlyColumns.IsBatteryLow)) ? false : row.GetBoolean((int)ReadOnlyColumns.IsBatteryLow);
            IsReset = (row.IsDBNull((int)ReadOnlyColumns.IsReset)) ? false : row.GetBoolean((int)ReadOnlyColumns.IsReset);
            IsInactive = (row.IsDBNull((int)ReadOnlyColumns.IsInactive)) ? false : row.GetBoolean((int)ReadOnlyColumns.IsInactive);
            IsJammed = (row.IsDBNull((int)ReadOnlyColumns.IsJammed)) ? false : row.GetBoolean((int)ReadOnlyColumns.IsJammed);
            IsNoAC = (row.IsDBNull((int)ReadOnlyColumns.IsNoAC)) ? false : row.GetBoolean((int)ReadOnlyColumns.IsNoAC);
            RfSignalLevel = (row.IsDBNull((int)ReadOnlyColumns.RfSignalLevel)) ? (Int16?)null : row.GetInt16((int)ReadOnlyColumns.RfSignalLevel);
            RfSignalMargin = (row.IsDBNull((int)ReadOnlyColumns.RfSignalMargin)) ? (Int16?)null : row.GetInt16((int)ReadOnlyColumns.RfSignalMargin);
            LastHeard = (row.IsDBNull((int)ReadOnlyColumns.LastHeard)) ? DateTime.MinValue : row.GetDateTime((int)ReadOnlyColumns.LastHeard);
            GatewayPort = (row.IsDBNull((int)ReadOnlyColumns.GatewayPort)) ? (Int16?)null : row.GetInt16((int)ReadOnlyColumns.GatewayPort);
            HadExceptionDuringPeriod = (row.IsDBNull((int)ReadOnlyColumns.HadExceptionDuringPeriod)) ? false : row.GetBoolean((int)ReadOnlyColumns.HadExceptionDuringPeriod);
            CheckInModified = (row.IsDBNull((int) ReadOnlyColumns.CheckInModified)) ? DateTime.MinValue : row.GetDateTime((int) ReadOnlyColumns.CheckInModified);
        }
        /// <summary>
        /// Empty because the view has no writable columns, so nothing is added to the collection.
        /// </summary>
        public void Fill(NpgsqlParameterCollection parameters) {}
        #endregion

        #region Handy Properties
        public Guid ID { get; set; }
        public Int16 NetworkModelID;
        public String Comments;
        public String Location;
        /// <summary>
        /// A new Repeater is built on every read from the repeater columns only, and none of the
        /// check-in values are carried over.
        /// </summary>
        public Repeater Repeater {
            get {
                return new Repeater {
                    ID = ID,
                    Modified = Modified,
                    NetworkModelID = NetworkModelID,
                    Comments = Comments,
                    Location = Location,
                    SerialNumber = SerialNumber
                };
            }
        }
        public TapWatchProperty TapWatchProperty { get { return PgTables.TapWatchProperties.FirstOrDefault(); } }
        public NetworkModel NetworkModel { get { return PgTables.NetworkModels.GetById(NetworkModelID); } }
        public Int32 SerialNumber { get; set; }
        private bool checkInNotEmpty;
        /// <summary>
        /// Sets only SerialNumber and the Repeater kind on a record from the table's New(), and
        /// CheckInState fills in the rest.
        /// </summary>
        public CheckInState NewCheckInState() {
            var checkInState = PgTables.CheckInStates.New();
            checkInState.SerialNumber = SerialNumber;
            checkInState.Kind = CheckInState.Kinds.Repeater;
            return checkInState;
        }
        public CheckInState CheckInState {
            get {
                // When no check-in row was joined, a plain new CheckInState is returned, without
                // this SerialNumber or the Repeater kind.
                if(checkInNotEmpty) {
                    var checkInState = NewCheckInState();
                    // The check-in's Modified comes from CheckInModified, because the row's own
                    // Modified belongs to the repeater.
                    checkInState.Modified = CheckInModified;
                    checkInState.FirstHop = FirstHop;
                    checkInState.HopCount = HopCount;
                    checkInState.IsTamper = IsTamper;
                    checkInState.IsBatteryLow = IsBatteryLow;
                    checkInState.IsReset = IsReset;
                    checkInState.IsInactive = IsInactive;
                    checkInState.IsJammed = IsJammed;
                    checkInState.IsNoAC = IsNoAC;
                    checkInState.RfSignalLevel = RfSignalLevel;
                    checkInState.RfSignalMargin = RfSignalMargin;
                    checkInState.LastHeard = LastHeard;
                    checkInState.GatewayPort = GatewayPort;
                    checkInState.HadExceptionDuringPeriod = HadExceptionDuringPeriod;
                    return checkInState;
                } else return new CheckInState();
            }
        }
        public Exception NewException() {
            var exception = PgTables.Exceptions.New();
            exception.SerialNumber = SerialNumber;
            // Unlike the gateway version, the exception also carries the repeater's Location;
            // Model comes from a fresh NetworkModel lookup.
            exception.RepeaterLocation = Location;
            exception.Kind = Exception.Kinds.Repeater;
            exception.Model = NetworkModel.Name;
            return exception;
        }
        #endregion

        #region Custom Methods
        /// <summary>
        /// Check-in rows are deleted by SerialNumber, not by ID.
        /// </summary>
        public void DeleteCheckInState() { PgTables.CheckInStates.DeleteById(SerialNumber); }
        /// <summary>
        /// These members use SerialNumberName as the foreign-key column in Exceptions and run a new
        /// query on each access.
        /// </summary>
        public IEnumerable<Int64> ExceptionIDs { get { return PgTables.Exceptions.GetIdsByForeignId(SerialNumberName, SerialNumber); } }
        public Int64 ExceptionCount { get { return PgTables.Exceptions.GetCountByForeignId(SerialNumberName, SerialNumber); } }
        public IEnumerable<Exception> Exceptions { get { return PgTables.Exceptions.GetByForeignId(SerialNumberName, SerialNumber); } }
        public void DeleteExceptions() { PgTables.Exceptions.DeleteByForeignId(SerialNumberName, SerialNumber); }
        #endregion Custom Methods
        #region CheckIn Properties
        public DateTime Modified { get; internal set; }
        public Int32? FirstHop;
        public Int16? HopCount;
        public bool IsTamper;
        public bool IsBatteryLow;
        public bool IsReset;
        public bool IsInactive;
        public bool IsJammed;
        public bool IsNoAC;
        public Int16? RfSignalLevel;
        public Int16? RfSignalMargin;
        public DateTime LastHeard;
        public Int16? GatewayPort;
        /// <summary>
        /// A repeater whose check-in has no GatewayPort gets an empty Gateway instead of null;
        /// otherwise the gateway with that port is fetched.
        /// </summary>
        public Gateway LastHeardGateway { get {
            return (GatewayPort == null) ? (new Gateway()) : (PgTables.Gateways.GetById(GatewayPort.Value));
        } }
        public bool HadExceptionDuringPeriod;
        public DateTime CheckInModified { get; internal set; }
        #endregion
    }
}
