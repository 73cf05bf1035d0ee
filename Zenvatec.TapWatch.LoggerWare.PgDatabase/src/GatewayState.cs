/*
 * Maps one row of the GatewayState view, which is a gateway joined to its optional check-in
 * record, into a read-only object. Initialize fills every field from a reader by column ordinal.
 * It turns NULLs into sentinels such as Int16.MinValue, 0, DateTime.MinValue or false, and it
 * remembers whether a check-in row was present. The Gateway and CheckInState properties split the
 * flat row back into new, separate objects. The remaining members query other PgTables collections
 * by NetworkModelID, GatewayPort or SerialNumber on each access. No column is writable, because
 * ColumnNames and ColumnParameters are empty and Fill does nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Npgsql;
using System.Linq;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    public class GatewayState : IPgRow {
        #region Read-Only Columns
        /// <summary>
        /// Declaration order is the column order. Initialize casts each member to int as a reader
        /// ordinal, and ReadOnlyColumnNames lists the names in this same order, so the order must
        /// match the view built in GatewayStates. Inserting a member in the middle shifts every
        /// later index.
        /// </summary>
        private enum ReadOnlyColumns {
            MultiplexerPort,
            Modified,
            NetworkModelID,
            SerialNumber,
            DriverKind,
            DriverDevice,
            MultiplexerType,
            CheckInNotEmpty,
            CheckInModified,
            IsTamper,
            IsReset,
            IsInactive,
            IsJammed,
            LastHeard,
            GatewayPort,
            HadExceptionDuringPeriod
        }
        #endregion

        #region IPgRow Methods as well as some additional fields and properties
        /// <summary>
        /// Sets the same sentinels that Initialize uses for NULL columns. checkInNotEmpty starts
        /// true, so an object that never passed through Initialize still builds a filled
        /// CheckInState from these defaults.
        /// </summary>
        public GatewayState() {
            Port = Int16.MinValue;
            NetworkModelID = Int16.MinValue;
            SerialNumber = 0;
            this.checkInNotEmpty = true;
            IsTamper = false;
            IsReset = false;
            IsInactive = false;
            IsJammed = false;
            LastHeard = DateTime.MinValue;
            HadExceptionDuringPeriod = false;
        }

        public string TableName { get { return GetType().Name; } }
        public string IdName { get { return ReadOnlyColumns.MultiplexerPort.ToString(); } }
        public string SerialNumberName { get { return ReadOnlyColumns.SerialNumber.ToString(); } }
        public string[] ForeignIdNames { get { return new string[] { ReadOnlyColumns.NetworkModelID.ToString() }; } }
        /// <summary>
        /// Both lists are empty, so no column is ever written; together with the empty Fill this
        /// keeps the row read-only.
        /// </summary>
        public string[] ColumnNames { get { return new string[] {}; } }
        public string[] ReadOnlyColumnNames { get { return Enum.GetNames(typeof(ReadOnlyColumns)); } }
        /// <summary>
        /// The parameter is typed as Int16, matching the view's id column read as an Int16 port.
        /// </summary>
        public NpgsqlParameter IdParameter { get { return new NpgsqlParameter(ReadOnlyColumns.MultiplexerPort.ToString(), DbType.Int16); } }
        public NpgsqlParameter[] ColumnParameters { get { return new NpgsqlParameter[] {
               }; } }

        /// <summary>
        /// Only NetworkModelID changes here; Port stays Int16.MinValue and SerialNumber stays 0
        /// unless they are set afterwards.
        /// </summary>
        public void Defaults() {
            NetworkModelID = 2;
        }
        public void Initialize(NpgsqlDataReader row) {
            Port = (row.IsDBNull((int)ReadOnlyColumns.MultiplexerPort)) ? System.Int16.MinValue : row.GetInt16((int)ReadOnlyColumns.MultiplexerPort);
            NetworkModelID = (row.IsDBNull((int)ReadOnlyColumns.NetworkModelID)) ? System.Int16.MinValue : row.GetInt16((int)ReadOnlyColumns.NetworkModelID);
            SerialNumber = (row.IsDBNull((int)ReadOnlyColumns.SerialNumber)) ? 0 : row.GetInt32((int)ReadOnlyColumns.SerialNumber);
            // The stored Int16 is cast straight to the enum, so a number with no named member
            // still yields a value rather than an error. NULL becomes null rather than a sentinel.
            DriverKind = (row.IsDBNull((int)ReadOnlyColumns.DriverKind)) ? (Gateway.DriverKinds?)null : (Gateway.DriverKinds?)row.GetInt16((int)ReadOnlyColumns.DriverKind);
            DriverDevice = (row.IsDBNull((int)ReadOnlyColumns.DriverDevice)) ? null : row.GetString((int)ReadOnlyColumns.DriverDevice);
            MultiplexerType = (row.IsDBNull((int)ReadOnlyColumns.MultiplexerType)) ? (Gateway.MultiplexerTypes?)null : (Gateway.MultiplexerTypes?)row.GetInt16((int)ReadOnlyColumns.MultiplexerType);
            Modified = (row.IsDBNull((int)ReadOnlyColumns.Modified)) ? DateTime.MinValue : row.GetDateTime((int)ReadOnlyColumns.Modified);
            // CheckInNotEmpty is CheckInState.SerialNumber under the view's LEFT JOIN, so it is
            // NULL only when the gateway has no check-in row; only its presence is kept, not its
            // value. For example, a gateway with no check-in row gives checkInNotEmpty false,
            // every flag false and LastHeard DateTime.MinValue.
            checkInNotEmpty = !(row.IsDBNull((int)ReadOnlyColumns.CheckInNotEmpty));
            IsTamper = (row.IsDBNull((int)ReadOnlyColumns.IsTamper)) ? false : row.GetBoolean((int)ReadOnlyColumns.IsTamper);
            IsReset = (row.IsDBNull((int)ReadOnlyColumns.IsReset)) ? false : row.GetBoolean((int)ReadOnlyColumns.IsReset);
            IsInactive = (row.IsDBNull((int)ReadOnlyColumns.IsInactive)) ? false : row.GetBoolean((int)ReadOnlyColumns.IsInactive);
            IsJammed = (row.IsDBNull((int)ReadOnlyColumns.IsJammed)) ? false : row.GetBoolean((int)ReadOnlyColumns.IsJammed);
            LastHeard = (row.IsDBNull((int)ReadOnlyColumns.LastHeard)) ? DateTime.MinValue : row.GetDateTime((int)ReadOnlyColumns.LastHeard);
            GatewayPort = (row.IsDBNull((int)ReadOnlyColumns.GatewayPort)) ? (Int16?)null : row.GetInt16((int)ReadOnlyColumns.GatewayPort);
            HadExceptionDuringPeriod = (row.IsDBNull((int)ReadOnlyColumns.HadExceptionDuringPeriod)) ? false : row.GetBoolean((int)ReadOnlyColumns.HadExceptionDuringPeriod);
            CheckInModified = (row.IsDBNull((int) ReadOnlyColumns.CheckInModified)) ? DateTime.MinValue : row.GetDateTime((int) ReadOnlyColumns.CheckInModified);
        }
        /// <summary>
        /// Empty because the row has no writable columns, so the collection is left unchanged.
        /// </summary>
        public void Fill(NpgsqlParameterCollection parameters) {}
        #endregion

        #region Handy Properties
        public Int16 Port { get; set; }
        public Int16 NetworkModelID;
        /// <summary>
        /// Builds a new Gateway from the gateway columns on every read, so setting properties on
        /// the returned object does not change this row.
        /// </summary>
        public Gateway Gateway {
            get {
                return new Gateway {
                    Port = Port,
                    Modified = Modified,
                    NetworkModelID = NetworkModelID,
                    SerialNumber = SerialNumber,
                    DriverKind = DriverKind,
                    DriverDevice = DriverDevice,
                    MultiplexerType = MultiplexerType
                };
            }
        }
        public TapWatchProperty TapWatchProperty { get { return PgTables.TapWatchProperties.FirstOrDefault(); } }
        /// <summary>
        /// Looks the model up again on every access; NewException reads its Name.
        /// </summary>
        public NetworkModel NetworkModel { get { return PgTables.NetworkModels.GetById(NetworkModelID); } }
        public Int32 SerialNumber { get; set; }
        public Gateway.DriverKinds? DriverKind { get; set; }
        public String DriverDevice { get; set; }
        public Gateway.MultiplexerTypes? MultiplexerType { get; set; }
        private bool checkInNotEmpty;
        /// <summary>
        /// Sets only the key and the kind on a record from the table's New(), and CheckInState
        /// copies the flags on top.
        /// </summary>
        public CheckInState NewCheckInState() {
            var checkInState = PgTables.CheckInStates.New();
            checkInState.SerialNumber = SerialNumber;
            checkInState.Kind = CheckInState.Kinds.Gateway;
            return checkInState;
        }
        public CheckInState CheckInState {
            get {
                // When the join found no check-in row, a plain new CheckInState is returned
                // instead of one from NewCheckInState, so it carries neither this SerialNumber nor
                // the Gateway kind.
                if(checkInNotEmpty) {
                    var checkInState = NewCheckInState();
                    // The check-in's Modified comes from CheckInModified, not from this row's
                    // Modified, which is the gateway's own timestamp.
                    checkInState.Modified = CheckInModified;
                    checkInState.IsTamper = IsTamper;
                    checkInState.IsReset = IsReset;
                    checkInState.IsInactive = IsInactive;
                    checkInState.IsJammed = IsJammed;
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
            exception.Kind = Exception.Kinds.Gateway;
            exception.Model = NetworkModel.Name;
            return exception;
        }
        #endregion

        #region Custom Methods
        /// <summary>
        /// Check-in rows are deleted by SerialNumber rather than by Port.
        /// </summary>
        public void DeleteCheckInState() { PgTables.CheckInStates.DeleteById(SerialNumber); }
        /// <summary>
        /// SerialNumberName supplies "SerialNumber" as the foreign-key column in Exceptions, and
        /// each of these members runs a new query on every access.
        /// </summary>
        public IEnumerable<Int64> ExceptionIDs { get { return PgTables.Exceptions.GetIdsByForeignId(SerialNumberName, SerialNumber); } }
        public Int64 ExceptionCount { get { return PgTables.Exceptions.GetCountByForeignId(SerialNumberName, SerialNumber); } }
        public IEnumerable<Exception> Exceptions { get { return PgTables.Exceptions.GetByForeignId(SerialNumberName, SerialNumber); } }
        public void DeleteExceptions() { PgTables.Exceptions.DeleteByForeignId(SerialNumberName, SerialNumber); }
        #endregion Custom Methods
        #region CheckIn Properties
        public DateTime Modified { get; internal set; }
        public bool IsTamper;
        public bool IsReset;
        public bool IsInactive;
        public bool IsJammed;
        public DateTime LastHeard;
        public Int16? GatewayPort;
        /// <summary>
        /// With no GatewayPort recorded this returns an empty Gateway rather than null; otherwise
        /// it fetches the gateway with that port.
        /// </summary>
        public Gateway LastHeardGateway { get {
            return (GatewayPort == null) ? (new Gateway()) : (PgTables.Gateways.GetById(GatewayPort.Value));
        } }
        public bool HadExceptionDuringPeriod;
        public DateTime CheckInModified { get; internal set; }
        #endregion
    }
}
