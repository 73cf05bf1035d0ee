/*
 * Maps one row of the TapWatchProperty table to and from public fields, and gives shortcuts into
 * other tables held by PgTables. The IPgRow members describe the table: column names come from the
 * private Columns enum, and ColumnParameters builds one named parameter per column. Reading goes
 * through Initialize, which fetches each value by the enum's ordinal. Writing goes through Fill,
 * which looks parameters up by name and turns empty strings, an empty ID and missing values into
 * database nulls. So Fill needs a collection holding every name from ColumnParameters, and
 * Initialize needs a reader whose columns follow the enum order with Modified right after them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Net;

using Npgsql;
using NpgsqlTypes;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
    /// <summary>
    /// An instance holds one property record as plain public fields, so callers set and read values
    /// directly and nothing checks them until Fill or Initialize runs.
    /// </summary>
    public class TapWatchProperty : IPgRow
    {
        #region Private enums
        /// <summary>
        /// The order of these members is load-bearing: Initialize casts each member to int and
        /// reads the reader column at that ordinal, and ColumnNames lists them in this order, so
        /// reordering or inserting here shifts every read.
        /// </summary>
        private enum Columns
        {
            /// <summary>
            /// Ordinal 0, and also the name IdName returns for the key column.
            /// </summary>
            ID,
            Code,
            Name,
            StreetAddress,
            City,
            State,
            ZipCode,
            Country,
            ContactName,
            ContactPhone,
            ContactEmail,
            PropertyManagementCompany,
            PropertyManagementContact,
            PropertyManagementPhone,
            PropertyManagementFax,
            PropertyManagementEmail,
            SupervisionWindow,
            TimeZone,
            ModemPhoneNumber,
            ModemPhoneNumberAreaCode,
            InternetAddress,
            ModemRings,
            ServerPhoneNumberPrimary,
            ServerPhoneNumberSecondary,
            ServerInternetAddressPrimary,
            ServerInternetAddressSecondary,
            GatewayLocation,
            DataLoggerLocation,
            TxIdType,
            FASiteType,
            GatewaysInstalled,
            DaylightSavingsEnabled,
            SiteSchemaVersion,
            NetworkKey,
            SecureMode,
            FieldsChanged,
            /// <summary>
            /// Last writable column, at ordinal 36; ReadOnlyColumns.Modified is derived from it, so
            /// a column appended after it must also move Modified one further along.
            /// </summary>
            ReadsPeriod,
        }

        /// <summary>
        /// Stored as a smallint with values 1 to 3; Initialize casts the stored number without a
        /// range check, so an unknown value becomes an unnamed enum value rather than an error.
        /// </summary>
        public enum FASiteTypes
        {
            Conventional = 1,
            Enhanced,
            Dual,
        }

        /// <summary>
        /// Columns listed here appear only in ReadOnlyColumnNames, get no parameter in
        /// ColumnParameters and are never set by Fill, so the database alone supplies them.
        /// </summary>
        private enum ReadOnlyColumns
        {
            /// <summary>
            /// ReadsPeriod is 36, so Modified is ordinal 37, the column that must follow the 37
            /// writable ones in the reader.
            /// </summary>
            Modified = Columns.ReadsPeriod + 1,
        }

        /// <summary>
        /// Values 1 to 3, stored as a smallint; the SecureMode field is nullable, and null maps to
        /// a database null in both directions.
        /// </summary>
        public enum SecureModes
        {
            Default = 1,
            NetworkKey,
            PropertyKey
        }

        /// <summary>
        /// Starts at 2, so default(TxIdTypes), which is 0, names no member; the constructor and
        /// Initialize fall back to Enhanced instead.
        /// </summary>
        public enum TxIdTypes
        {
            Enhanced = 2,
            EnhancedPlusOffset
        }
        #endregion

        #region Public fields
        /// <summary>
        /// Guid.Empty stands for "no ID yet": Fill writes it as a database null, and Defaults
        /// replaces it with a new Guid.
        /// </summary>
        public Guid ID;
        public string Code;
        public string Name;
        public string StreetAddress;
        public string City;
        public string State;
        public string ZipCode;
        public string Country;
        public string ContactName;
        public string ContactPhone;
        public string ContactEmail;
        public string PropertyManagementCompany;
        public string PropertyManagementContact;
        public string PropertyManagementPhone;
        public string PropertyManagementFax;
        public string PropertyManagementEmail;
        /// <summary>
        /// Nullable ints like this one round-trip null as a database null; Fill and Initialize both
        /// check for it.
        /// </summary>
        public int? SupervisionWindow;
        public int? ReadsPeriod;
        public string TimeZone;
        public string ModemPhoneNumber;
        public string ModemPhoneNumberAreaCode;
        /// <summary>
        /// Stored as an inet; only the address survives a read, so a mask written by another client
        /// is lost.
        /// </summary>
        public IPAddress InternetAddress;
        public int? ModemRings;
        public string ServerPhoneNumberPrimary;
        public string ServerPhoneNumberSecondary;
        public IPAddress ServerInternetAddressPrimary;
        public IPAddress ServerInternetAddressSecondary;
        public string GatewayLocation;
        public string DataLoggerLocation;
        public TxIdTypes TxIdType;
        public FASiteTypes FASiteType;
        /// <summary>
        /// Not nullable, so Fill always sends a value; a null read back becomes 1, the same as the
        /// constructor default.
        /// </summary>
        public int GatewaysInstalled;
        public bool DaylightSavingsEnabled;
        public string SiteSchemaVersion;
        /// <summary>
        /// Unlike ID, Fill sends Guid.Empty here as a real value rather than a database null.
        /// </summary>
        public Guid NetworkKey;
        public SecureModes? SecureMode;
        /// <summary>
        /// The constructor sets an empty string but Initialize sets null for a null column; Fill
        /// writes both as a database null.
        /// </summary>
        public string FieldsChanged;
        #endregion

        #region Public properties
        /// <summary>
        /// Only Initialize sets this in the code here, and Fill never writes it, so changing it in
        /// memory has no effect on the stored row.
        /// </summary>
        public System.DateTime Modified { get; internal set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Gives the enum and count fields usable values, since the enum defaults of 0 name no
        /// member; ID stays empty until Defaults is called.
        /// </summary>
        public TapWatchProperty()
        {
            ID = Guid.Empty;
            Code = string.Empty;
            Name = string.Empty;
            TxIdType = TxIdTypes.Enhanced;
            FASiteType = FASiteTypes.Enhanced;
            GatewaysInstalled = 1;
            DaylightSavingsEnabled = false;
            NetworkKey = Guid.Empty;
            FieldsChanged = string.Empty;
            // Constructor default only: a row read with a null ReadsPeriod gets null, not 24.
            ReadsPeriod = 24;
        }
        #endregion

        #region Public IPgRow routines
        /// <summary>
        /// Uses the runtime type, so a subclass would report its own class name as the table.
        /// </summary>
        public string TableName { get { return GetType().Name; } }
        public string IdName { get { return Columns.ID.ToString(); } }
        /// <summary>
        /// An empty array: this table declares no foreign key columns.
        /// </summary>
        public string[] ForeignIdNames { get { return new string[]{}; } }
        /// <summary>
        /// Enum.GetNames orders by value, which here matches declaration order, giving 37 names
        /// that exclude Modified.
        /// </summary>
        public string[] ColumnNames { get { return Enum.GetNames(typeof(Columns)); } }
        /// <summary>
        /// Holds the single name Modified.
        /// </summary>
        public string[] ReadOnlyColumnNames { get { return Enum.GetNames(typeof(ReadOnlyColumns)); } }
        /// <summary>
        /// Builds a fresh parameter on every call, so callers do not share one instance between
        /// commands.
        /// </summary>
        public NpgsqlParameter IdParameter { get { return new NpgsqlParameter(Columns.ID.ToString(), DbType.Guid); } }
        public NpgsqlParameter[] ColumnParameters
        {
            get
            {
                // Entries follow Columns one for one, each named after its enum member, because
                // Fill finds parameters by those names; a column left out here leaves Fill with no
                // parameter to set.
                List<NpgsqlParameter> parameters = new List<NpgsqlParameter>();

                parameters.Add(IdParameter);
                parameters.Add(new NpgsqlParameter(Columns.Code.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.Name.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.StreetAddress.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.City.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.State.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.ZipCode.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.Country.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.ContactName.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.ContactPhone.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.ContactEmail.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.PropertyManagementCompany.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.PropertyManagementContact.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.PropertyManagementPhone.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.PropertyManagementFax.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.PropertyManagementEmail.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.SupervisionWindow.ToString(), DbType.Int32));
                parameters.Add(new NpgsqlParameter(Columns.TimeZone.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.ModemPhoneNumber.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.ModemPhoneNumberAreaCode.ToString(), DbType.String));
                // The inet columns use the Npgsql-specific type, as DbType has no inet member.
                parameters.Add(new NpgsqlParameter(Columns.InternetAddress.ToString(), NpgsqlDbType.Inet));
                parameters.Add(new NpgsqlParameter(Columns.ModemRings.ToString(), DbType.Int32));
                parameters.Add(new NpgsqlParameter(Columns.ServerPhoneNumberPrimary.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.ServerPhoneNumberSecondary.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.ServerInternetAddressPrimary.ToString(), NpgsqlDbType.Inet));
                parameters.Add(new NpgsqlParameter(Columns.ServerInternetAddressSecondary.ToString(), NpgsqlDbType.Inet));
                parameters.Add(new NpgsqlParameter(Columns.GatewayLocation.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.DataLoggerLocation.ToString(), DbType.String));
                // The three enum columns are sent as Int16, matching the short casts in Fill and
                // the GetInt16 reads in Initialize.
                parameters.Add(new NpgsqlParameter(Columns.TxIdType.ToString(), DbType.Int16));
                parameters.Add(new NpgsqlParameter(Columns.FASiteType.ToString(), DbType.Int16));
                parameters.Add(new NpgsqlParameter(Columns.GatewaysInstalled.ToString(), DbType.Int32));
                parameters.Add(new NpgsqlParameter(Columns.DaylightSavingsEnabled.ToString(), DbType.Boolean));
                parameters.Add(new NpgsqlParameter(Columns.SiteSchemaVersion.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.NetworkKey.ToString(), DbType.Guid));
                parameters.Add(new NpgsqlParameter(Columns.SecureMode.ToString(), DbType.Int16));
                parameters.Add(new NpgsqlParameter(Columns.FieldsChanged.ToString(), DbType.String));
                parameters.Add(new NpgsqlParameter(Columns.ReadsPeriod.ToString(), DbType.Int32));

                return parameters.ToArray();
            }
        }
        /// <summary>
        /// Only assigns a new ID; call it before the first write, or Fill sends a null ID.
        /// </summary>
        public void Defaults()
        {
            ID = Guid.NewGuid();
        }
        /// <summary>
        /// Reads every column by ordinal from the reader's current row, so the reader must already
        /// be positioned on a row. A null column yields the constructor default for Code, Name, the
        /// enums, GatewaysInstalled and the Guids, and null for the other strings and nullable
        /// numbers.
        /// </summary>
        public void Initialize(NpgsqlDataReader row)
        {
            ID = row.IsDBNull((int)Columns.ID) ? Guid.Empty : row.GetGuid((int)Columns.ID);
            // Code and Name come back as empty strings rather than null; since Fill writes an
            // empty string as null, a stored empty value reads back as the same empty string.
            Code = row.IsDBNull((int)Columns.Code) ? string.Empty : row.GetString((int)Columns.Code);
            Name = row.IsDBNull((int)Columns.Name) ? string.Empty : row.GetString((int)Columns.Name);
            StreetAddress = row.IsDBNull((int)Columns.StreetAddress) ? null : row.GetString((int)Columns.StreetAddress);
            City = row.IsDBNull((int)Columns.City) ? null : row.GetString((int)Columns.City);
            State = row.IsDBNull((int)Columns.State) ? null : row.GetString((int)Columns.State);
            ZipCode = row.IsDBNull((int)Columns.ZipCode) ? null : row.GetString((int)Columns.ZipCode);
            Country = row.IsDBNull((int)Columns.Country) ? null : row.GetString((int)Columns.Country);
            ContactName = row.IsDBNull((int)Columns.ContactName) ? null : row.GetString((int)Columns.ContactName);
            ContactPhone = row.IsDBNull((int)Columns.ContactPhone) ? null : row.GetString((int)Columns.ContactPhone);
            ContactEmail = row.IsDBNull((int)Columns.ContactEmail) ? null : row.GetString((int)Columns.ContactEmail);
            PropertyManagementCompany = row.IsDBNull((int)Columns.PropertyManagementCompany) ? null : row.GetString((int)Columns.PropertyManagementCompany);
            PropertyManagementContact = row.IsDBNull((int)Columns.PropertyManagementContact) ? null : row.GetString((int)Columns.PropertyManagementContact);
            PropertyManagementPhone = row.IsDBNull((int)Columns.PropertyManagementPhone) ? null : row.GetString((int)Columns.PropertyManagementPhone);
            PropertyManagementFax = row.IsDBNull((int)Columns.PropertyManagementFax) ? null : row.GetString((int)Columns.PropertyManagementFax);
            PropertyManagementEmail = row.IsDBNull((int)Columns.PropertyManagementEmail) ? null : row.GetString((int)Columns.PropertyManagementEmail);
            // The null as int? form gives both branches the type int?, which the conditional needs
            // to compile.
            SupervisionWindow = row.IsDBNull((int)Columns.SupervisionWindow) ? null as int? : row.GetInt32((int)Columns.SupervisionWindow);
            TimeZone = row.IsDBNull((int)Columns.TimeZone) ? null : row.GetString((int)Columns.TimeZone);
            ModemPhoneNumber = row.IsDBNull((int)Columns.ModemPhoneNumber) ? null : row.GetString((int)Columns.ModemPhoneNumber);
            ModemPhoneNumberAreaCode = row.IsDBNull((int)Columns.ModemPhoneNumberAreaCode) ? null : row.GetString((int)Columns.ModemPhoneNumberAreaCode);
            // For an inet column only the address is kept and any mask is dropped. The IsDBNull
            // check comes first, so the value is not read from a null column.
            InternetAddress = row.IsDBNull((int)Columns.InternetAddress) ? null : row.GetFieldValue<NpgsqlTypes.NpgsqlInet>((int)Columns.InternetAddress).Address;
            ModemRings = row.IsDBNull((int)Columns.ModemRings) ? null as int? : row.GetInt32((int)Columns.ModemRings);
            ServerPhoneNumberPrimary = row.IsDBNull((int)Columns.ServerPhoneNumberPrimary) ? null : row.GetString((int)Columns.ServerPhoneNumberPrimary);
            ServerPhoneNumberSecondary = row.IsDBNull((int)Columns.ServerPhoneNumberSecondary) ? null : row.GetString((int)Columns.ServerPhoneNumberSecondary);
            ServerInternetAddressPrimary = row.IsDBNull((int)Columns.ServerInternetAddressPrimary) ? null : row.GetFieldValue<NpgsqlTypes.NpgsqlInet>((int)Columns.ServerInternetAddressPrimary).Address;
            ServerInternetAddressSecondary = row.IsDBNull((int)Columns.ServerInternetAddressSecondary) ? null : row.GetFieldValue<NpgsqlTypes.NpgsqlInet>((int)Columns.ServerInternetAddressSecondary).Address;
            GatewayLocation = row.IsDBNull((int)Columns.GatewayLocation) ? null : row.GetString((int)Columns.GatewayLocation);
            DataLoggerLocation = row.IsDBNull((int)Columns.DataLoggerLocation) ? null : row.GetString((int)Columns.DataLoggerLocation);
            // A null falls back to Enhanced; any other smallint is cast as is, so a stored 7
            // becomes (TxIdTypes)7.
            TxIdType = row.IsDBNull((int)Columns.TxIdType) ? TxIdTypes.Enhanced : (TxIdTypes)row.GetInt16((int)Columns.TxIdType);
            FASiteType = row.IsDBNull((int)Columns.FASiteType) ? FASiteTypes.Enhanced : (FASiteTypes)row.GetInt16((int)Columns.FASiteType);
            GatewaysInstalled = row.IsDBNull((int)Columns.GatewaysInstalled) ? 1 : row.GetInt32((int)Columns.GatewaysInstalled);
            DaylightSavingsEnabled = row.IsDBNull((int)Columns.DaylightSavingsEnabled) ? false : row.GetBoolean((int)Columns.DaylightSavingsEnabled);
            SiteSchemaVersion = row.IsDBNull((int)Columns.SiteSchemaVersion) ? null : row.GetString((int)Columns.SiteSchemaVersion);
            NetworkKey = row.IsDBNull((int)Columns.NetworkKey) ? Guid.Empty : row.GetGuid((int)Columns.NetworkKey);
            SecureMode = row.IsDBNull((int)Columns.SecureMode) ? null as SecureModes? : (SecureModes)row.GetInt16((int)Columns.SecureMode);
            // Read at ordinal 37 from the read-only column; a null gives DateTime.MinValue.
            Modified = row.IsDBNull((int)ReadOnlyColumns.Modified) ? DateTime.MinValue : row.GetDateTime((int)ReadOnlyColumns.Modified);
            FieldsChanged = row.IsDBNull((int)Columns.FieldsChanged) ? null : row.GetString((int)Columns.FieldsChanged);
            // A null column gives null here, not the 24 the constructor uses.
            ReadsPeriod = row.IsDBNull((int)Columns.ReadsPeriod) ? null as int? : row.GetInt32((int)Columns.ReadsPeriod);
        }
        /// <summary>
        /// Sets only the Value of parameters that must already be in the collection, typically
        /// those built by ColumnParameters; it adds or removes none.
        /// </summary>
        public void Fill(NpgsqlParameterCollection parameters)
        {
            // An unassigned ID is sent as a database null rather than as an all-zero Guid.
            parameters[Columns.ID.ToString()].Value = ID == Guid.Empty ? DBNull.Value : (object)ID;
            // IsNullOrEmpty sends both null and an empty string as a database null, for this and
            // every other string column.
            parameters[Columns.Code.ToString()].Value = string.IsNullOrEmpty(Code) ? DBNull.Value : (object)Code;
            parameters[Columns.Name.ToString()].Value = string.IsNullOrEmpty(Name) ? DBNull.Value : (object)Name;
            parameters[Columns.StreetAddress.ToString()].Value = string.IsNullOrEmpty(StreetAddress) ? DBNull.Value : (object)StreetAddress;
            parameters[Columns.City.ToString()].Value = string.IsNullOrEmpty(City) ? DBNull.Value : (object)City;
            parameters[Columns.State.ToString()].Value = string.IsNullOrEmpty(State) ? DBNull.Value : (object)State;
            parameters[Columns.ZipCode.ToString()].Value = string.IsNullOrEmpty(ZipCode) ? DBNull.Value : (object)ZipCode;
            parameters[Columns.Country.ToString()].Value = string.IsNullOrEmpty(Country) ? DBNull.Value : (object)Country;
            parameters[Columns.ContactName.ToString()].Value = string.IsNullOrEmpty(ContactName) ? DBNull.Value : (object)ContactName;
            parameters[Columns.ContactPhone.ToString()].Value = string.IsNullOrEmpty(ContactPhone) ? DBNull.Value : (object)ContactPhone;
            parameters[Columns.ContactEmail.ToString()].Value = string.IsNullOrEmpty(ContactEmail) ? DBNull.Value : (object)ContactEmail;
            parameters[Columns.PropertyManagementCompany.ToString()].Value = string.IsNullOrEmpty(PropertyManagementCompany) ? DBNull.Value : (object)PropertyManagementCompany;
            parameters[Columns.PropertyManagementContact.ToString()].Value = string.IsNullOrEmpty(PropertyManagementContact) ? DBNull.Value : (object)PropertyManagementContact;
            parameters[Columns.PropertyManagementPhone.ToString()].Value = string.IsNullOrEmpty(PropertyManagementPhone) ? DBNull.Value : (object)PropertyManagementPhone;
            parameters[Columns.PropertyManagementFax.ToString()].Value = string.IsNullOrEmpty(PropertyManagementFax) ? DBNull.Value : (object)PropertyManagementFax;
            parameters[Columns.PropertyManagementEmail.ToString()].Value = string.IsNullOrEmpty(PropertyManagementEmail) ? DBNull.Value : (object)PropertyManagementEmail;
            // Boxing an int? that has a value yields a boxed int, so the provider receives a plain
            // number.
            parameters[Columns.SupervisionWindow.ToString()].Value = SupervisionWindow.HasValue ? (object)SupervisionWindow : DBNull.Value;
            parameters[Columns.TimeZone.ToString()].Value = string.IsNullOrEmpty(this.TimeZone) ? DBNull.Value : (object)this.TimeZone;
            parameters[Columns.ModemPhoneNumber.ToString()].Value = string.IsNullOrEmpty(ModemPhoneNumber) ? DBNull.Value : (object)ModemPhoneNumber;
            parameters[Columns.ModemPhoneNumberAreaCode.ToString()].Value = string.IsNullOrEmpty(ModemPhoneNumberAreaCode) ? DBNull.Value : (object)ModemPhoneNumberAreaCode;
            // Only a null address becomes a database null; any IPAddress object is passed on to
            // the inet parameter.
            parameters[Columns.InternetAddress.ToString()].Value = InternetAddress == null ? DBNull.Value : (object)InternetAddress;
            parameters[Columns.ModemRings.ToString()].Value = ModemRings.HasValue ? (object)ModemRings : DBNull.Value;
            parameters[Columns.ServerPhoneNumberPrimary.ToString()].Value = string.IsNullOrEmpty(ServerPhoneNumberPrimary) ? DBNull.Value : (object)ServerPhoneNumberPrimary;
            parameters[Columns.ServerPhoneNumberSecondary.ToString()].Value = string.IsNullOrEmpty(ServerPhoneNumberSecondary) ? DBNull.Value : (object)ServerPhoneNumberSecondary;
            parameters[Columns.ServerInternetAddressPrimary.ToString()].Value = ServerInternetAddressPrimary == null ? DBNull.Value : (object)ServerInternetAddressPrimary;
            parameters[Columns.ServerInternetAddressSecondary.ToString()].Value = ServerInternetAddressSecondary == null ? DBNull.Value : (object)ServerInternetAddressSecondary;
            parameters[Columns.GatewayLocation.ToString()].Value = string.IsNullOrEmpty(GatewayLocation) ? DBNull.Value : (object)GatewayLocation;
            parameters[Columns.DataLoggerLocation.ToString()].Value = string.IsNullOrEmpty(DataLoggerLocation) ? DBNull.Value : (object)DataLoggerLocation;
            // Enums go out as short to match the Int16 parameter types; these two and the next two
            // columns are never sent as null.
            parameters[Columns.TxIdType.ToString()].Value = (short)TxIdType;
            parameters[Columns.FASiteType.ToString()].Value = (short)FASiteType;
            parameters[Columns.GatewaysInstalled.ToString()].Value = GatewaysInstalled;
            parameters[Columns.DaylightSavingsEnabled.ToString()].Value = DaylightSavingsEnabled;
            parameters[Columns.SiteSchemaVersion.ToString()].Value = string.IsNullOrEmpty(SiteSchemaVersion) ? DBNull.Value : (object)SiteSchemaVersion;
            // Written even when empty, so an unset key is stored as an all-zero Guid, not a null.
            parameters[Columns.NetworkKey.ToString()].Value = NetworkKey;
            // The short cast on the nullable enum is safe from a null only because HasValue is
            // tested first.
            parameters[Columns.SecureMode.ToString()].Value = SecureMode.HasValue ? (object)(short)SecureMode : DBNull.Value;
            parameters[Columns.FieldsChanged.ToString()].Value = string.IsNullOrEmpty(FieldsChanged) ? DBNull.Value : (object)FieldsChanged;
            parameters[Columns.ReadsPeriod.ToString()].Value = ReadsPeriod.HasValue ? (object)ReadsPeriod : DBNull.Value;
        }
        #endregion

        #region Building enumerators
        /// <summary>
        /// Each enumerator region forwards straight to a shared table on PgTables and passes
        /// nothing from this instance, so results do not depend on which property object is used.
        /// </summary>
        public Building NewBuilding() { return PgTables.Buildings.New(); }
        public IEnumerable<Guid> BuildingIDs { get { return PgTables.Buildings.Ids; } }
        public long BuildingCount { get { return PgTables.Buildings.Count; } }
        public IEnumerable<Building> Buildings { get { return PgTables.Buildings.Rows; } }
        public void DeleteBuildings() { PgTables.Buildings.DeleteAllRows(); }
        #endregion

        #region ServiceNote enumerators
        public ServiceNote NewServiceNote() { return PgTables.ServiceNotes.New(); }
        public IEnumerable<Guid> ServiceNoteIDs { get { return PgTables.ServiceNotes.Ids; } }
        public long ServiceNoteCount { get { return PgTables.ServiceNotes.Count; } }
        public IEnumerable<ServiceNote> ServiceNotes { get { return PgTables.ServiceNotes.Rows; } }
        public void DeleteServiceNotes() { PgTables.ServiceNotes.DeleteAllRows(); }
        #endregion

        #region Gateway enumerators
        public Gateway NewGateway() { return PgTables.Gateways.New(); }
        /// <summary>
        /// Gateway IDs are shorts, while the exception and periodic-state tables use longs and the
        /// others use Guids.
        /// </summary>
        public IEnumerable<short> GatewayIDs { get { return PgTables.Gateways.Ids; } }
        public long GatewayCount { get { return PgTables.Gateways.Count; } }
        public IEnumerable<Gateway> Gateways { get { return PgTables.Gateways.Rows; } }
        /// <summary>
        /// Gateway states come from their own table, which this region only reads; it offers no New
        /// or Delete for them.
        /// </summary>
        public IEnumerable<GatewayState> GatewayStates { get { return PgTables.GatewayStates.Rows; } }
        public void DeleteGateways() { PgTables.Gateways.DeleteAllRows(); }
        #endregion

        #region Repeater enumerators
        public Repeater NewRepeater() { return PgTables.Repeaters.New(); }
        public IEnumerable<Guid> RepeaterIDs { get { return PgTables.Repeaters.Ids; } }
        public long RepeaterCount { get { return PgTables.Repeaters.Count; } }
        public IEnumerable<Repeater> Repeaters { get { return PgTables.Repeaters.Rows; } }
        public IEnumerable<RepeaterState> RepeaterStates { get { return PgTables.RepeaterStates.Rows; } }
        public void DeleteRepeaters() { PgTables.Repeaters.DeleteAllRows(); }
        #endregion

        #region Transmitter enumerators
        public Transmitter NewTransmitter() { return PgTables.Transmitters.New(); }
        public IEnumerable<Guid> TransmitterIDs { get { return PgTables.Transmitters.Ids; } }
        public long TransmitterCount { get { return PgTables.Transmitters.Count; } }
        public IEnumerable<Transmitter> Transmitters { get { return PgTables.Transmitters.Rows; } }
        public IEnumerable<TransmitterState> TransmitterStates { get { return PgTables.TransmitterStates.Rows; } }
        public void DeleteTransmitters() { PgTables.Transmitters.DeleteAllRows(); }
        #endregion

        #region TransmittersPeriodicState enumerators
        public TransmittersPeriodicState NewTransmittersPeriodicState() { return PgTables.TransmittersPeriodicStates.New(); }
        public IEnumerable<long> TransmittersPeriodicStateIDs { get { return PgTables.TransmittersPeriodicStates.Ids; } }
        public long TransmittersPeriodicStateCount { get { return PgTables.TransmittersPeriodicStates.Count; } }
        public IEnumerable<TransmittersPeriodicState> TransmittersPeriodicStates { get { return PgTables.TransmittersPeriodicStates.Rows; } }
        /// <summary>
        /// The threshold and limit are passed on unchanged; their meaning is set by the table's
        /// GetNewerIds.
        /// </summary>
        public IEnumerable<long> NewerTransmittersPeriodicStateIDs(long threshold, int limit) { return PgTables.TransmittersPeriodicStates.GetNewerIds(threshold, limit); }
        public long NewerTransmittersPeriodicStateCount(long threshold) { return PgTables.TransmittersPeriodicStates.GetNewerCount(threshold); }
        public IEnumerable<TransmittersPeriodicState> NewerTransmittersPeriodicStates(long threshold, int limit) { return PgTables.TransmittersPeriodicStates.GetNewer(threshold, limit); }
        /// <summary>
        /// The caller's alreadyHave list is handed over as is, along with the limit.
        /// </summary>
        public IEnumerable<long> MissingTransmittersPeriodicStateIDs(List<long> alreadyHave, int limit) { return PgTables.TransmittersPeriodicStates.GetMissingIds(alreadyHave, limit); }
        public long MissingTransmittersPeriodicStateCount(List<long> alreadyHave) { return PgTables.TransmittersPeriodicStates.GetMissingCount(alreadyHave); }
        public IEnumerable<TransmittersPeriodicState> MissingTransmittersPeriodicStates(List<long> alreadyHave, int limit) { return PgTables.TransmittersPeriodicStates.GetMissing(alreadyHave, limit); }
        public void DeleteTransmittersPeriodicStates() { PgTables.TransmittersPeriodicStates.DeleteAllRows(); }
        /// <summary>
        /// The count is forwarded unchanged to the table's DeleteOlder.
        /// </summary>
        public void DeleteOlderTransmittersPeriodicStates(int count) { PgTables.TransmittersPeriodicStates.DeleteOlder(count); }
        #endregion

        #region Exception enumerators
        /// <summary>
        /// Exception here is the type in this namespace, which C# picks ahead of System.Exception
        /// from the using directive; unlike the other New methods, this one sets Kind to LoggerWare
        /// before returning the row.
        /// </summary>
        public Exception NewException() { Exception exception = PgTables.Exceptions.New(); exception.Kind = Exception.Kinds.LoggerWare; return exception; }
        public IEnumerable<long> ExceptionIDs { get { return PgTables.Exceptions.Ids; } }
        public long ExceptionCount { get { return PgTables.Exceptions.Count; } }
        public IEnumerable<Exception> Exceptions { get { return PgTables.Exceptions.Rows; } }
        public IEnumerable<long> NewerExceptionIDs(long threshold, int limit) { return PgTables.Exceptions.GetNewerIds(threshold, limit); }
        public long NewerExceptionCount(long threshold) { return PgTables.Exceptions.GetNewerCount(threshold); }
        public IEnumerable<Exception> NewerExceptions(long threshold, int limit) { return PgTables.Exceptions.GetNewer(threshold, limit); }
        public IEnumerable<long> MissingExceptionIDs(List<long> alreadyHave, int limit) { return PgTables.Exceptions.GetMissingIds(alreadyHave, limit); }
        public long MissingExceptionCount(List<long> alreadyHave) { return PgTables.Exceptions.GetMissingCount(alreadyHave); }
        public IEnumerable<Exception> MissingExceptions(List<long> alreadyHave, int limit) { return PgTables.Exceptions.GetMissing(alreadyHave, limit); }
        /// <summary>
        /// Clears the whole exceptions table through PgTables; nothing here limits it to rows tied
        /// to this property.
        /// </summary>
        public void DeleteExceptions() { PgTables.Exceptions.DeleteAllRows(); }
        public void DeleteOlderExceptions(int count) { PgTables.Exceptions.DeleteOlder(count); }
        #endregion
    }
}
