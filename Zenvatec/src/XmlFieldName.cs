/*
 * Supplies fixed XML names as public string constants on a class with no instance members, so it
 * is used through the type name alone. Because each member is a const, its literal is copied into
 * every referencing assembly at compile time, and a changed value only takes effect where that
 * code is rebuilt. Several members share one string, and one is defined by another constant.
 */
using System;

namespace Zenvatec
{
    /// <summary>
    /// Names of standard Xml fields during import/export operations of TapWatch
    /// </summary>
    public class XmlFieldName
    {
        /// <summary>
        /// Members are mostly listed alphabetically by name, and most values equal their member
        /// name; the exceptions are noted where they occur.
        /// </summary>
        public const string Address = "Address";

        public const string Altered = "Altered";

        public const string BIOSRevision = "BIOSRevision";

        public const string Building = "Building";

        /// <summary>
        /// Same text as Building, so an element named Building matches either constant and the two
        /// cannot be told apart by value.
        /// </summary>
        public const string BuildingName = "Building";

        /// <summary>
        /// Singular and plural forms such as Building and Buildings, Meter and Meters, or Unit and
        /// Units are separate constants differing only by the trailing s.
        /// </summary>
        public const string Buildings = "Buildings";

        public const string BusinessEmail = "BusinessEmail";

        public const string BusinessPhone = "BusinessPhone";

        public const string Caption = "Caption";

        public const string Category = "Category";

        public const string City = "City";

        public const string Code = "Code";

        public const string Comments = "Comments";

        public const string Communication = "Communication";
        
        public const string Communications = "Communications";

        public const string Condition = "Condition";

        public const string Configuration = "Configuration";

        public const string Contact = "Contact";

        public const string Contacts = "Contacts";

        public const string Content = "Content";

        public const string CountFactor = "CountFactor";

        public const string Countries = "Countries";

        public const string Country = "Country";

        /// <summary>
        /// The ID suffix is upper case here and in RFNetworkID; XML names are case-sensitive, so
        /// the text must be reproduced exactly.
        /// </summary>
        public const string DataID = "DataID";

        public const string DataLogger = "DataLogger";

        public const string Date = "Date";

        public const string Description = "Description";

        public const string DeviceStatus = "DeviceStatus";

        public const string DialNumber = "DialNumber";

        public const string DialPrefix = "DialPrefix";

        public const string EntryName = "EntryName";

        public const string Exception = "Exception";

        public const string ExceptionLogs = "ExceptionLogs";

        public const string Exceptions = "Exceptions";

        public const string Export = "Export";

        public const string Fax = "Fax";

        public const string FetchCriteria = "FetchCriteria";

        public const string FirstName = "FirstName";

        public const string FullAddress = "FullAddress";

        public const string Gateway = "Gateway";

        public const string HadExceptionDuringPeriod = "HadExceptionDuringPeriod";

        public const string InitialMeterCount = "InitialMeterCount";

        public const string IsBatteryLow = "IsBatteryLow";

        public const string IsInactive = "IsInactive";

        public const string IsMonitored = "IsMonitored";

        public const string IsNoLongerInactive = "IsNoLongerInactive";

        public const string IsNoLongerTamper = "IsNoLongerTamper";

        public const string IsReset = "IsReset";

        public const string IsSystem = "IsSystem";

        public const string IsTamper = "IsTamper";

        public const string LastCheckedIn = "LastCheckedIn";

        public const string LastConnectionAttemptFailed = "LastConnectionAttemptFailed";

        public const string LastName = "LastName";

        public const string LastPublished = "LastPublished";

        public const string Location = "Location";

        public const string Management = "Management";

        public const string ManagementNote = "ManagementNote";

        public const string ManagementNotes = "ManagementNotes";

        public const string Manufactured = "Manufactured";

        public const string Manufacturer = "Manufacturer";

        public const string Message = "Message";

        public const string Messages = "Messages";

        public const string Meter = "Meter";

        public const string MeterConnection = "MeterConnection";

        public const string MeterModel = "MeterModel";

        public const string MeterModels = "MeterModels";

        public const string Meters = "Meters";

        /// <summary>
        /// MeterSerialNumber keeps its full name as its value, unlike SerialNumber, which does not
        /// hold the text SerialNumber.
        /// </summary>
        public const string MeterSerialNumber = "MeterSerialNumber";

        public const string MeterUtilityType = "MeterUtilityType";

        /// <summary>
        /// Model holds TransmitterModel rather than Model, so it equals the TransmitterModel
        /// constant and names the same XML element.
        /// </summary>
        public const string Model = "TransmitterModel";

        public const string ModemRings = "ModemRings";

        public const string MiddleName = "MiddleName";

        public const string MobilePhone = "MobilePhone";

        public const string Name = "Name";

        public const string Network = "Network";

        public const string NetworkAddress = "NetworkAddress";

        public const string Note = "Note";

        public const string Notes = "Notes";

        /// <summary>
        /// NullKey is an ordinary name string like the rest; nothing in this class gives it special
        /// handling.
        /// </summary>
        public const string NullKey = "NullKey";

        public const string OutFile = "OutFile";

        public const string OutFileXmlExport = "OutFileXmlExport";

        public const string Password = "Password";

        public const string Period = "Period";
        
        public const string PeriodEnd = "PeriodEnd";

        public const string PostalCode = "PostalCode";

        public const string Properties = "Properties";

        public const string Property = "Property";

        /// <summary>
        /// Rbc, RbcNote and RbcNotes follow the same singular-then-plural layout as Note and Notes
        /// and as ManagementNote and ManagementNotes.
        /// </summary>
        public const string Rbc = "Rbc";

        public const string RbcNote = "RbcNote";

        public const string RbcNotes = "RbcNotes";
        
        public const string Read = "Read";

        public const string Reads = "Reads";

        public const string Received = "Received";

        public const string RemoteAccess = "RemoteAccess";

        public const string Repeater = "Repeater";

        public const string Repeaters = "Repeaters";

        public const string RFNetworkID = "RFNetworkID";

        public const string SecurityCipherText = "SecurityCipherText";

        /// <summary>
        /// SerialNumber holds TransmitterSerialNumber, matching the TransmitterSerialNumber
        /// constant, while the plain text SerialNumber lives in SerialNumberXml1.
        /// </summary>
        public const string SerialNumber = "TransmitterSerialNumber";

        /// <summary>
        /// Only this member yields the bare SerialNumber text, so matching that name requires
        /// SerialNumberXml1, not SerialNumber.
        /// </summary>
        public const string SerialNumberXml1 = "SerialNumber";

        public const string SignalLevel = "SignalLevel";

        public const string SignalMargin = "SignalMargin";

        public const string Software = "Software";

        public const string SoftwareIsLoaded = "SoftwareIsLoaded";

        public const string Source = "Source";

        public const string State = "State";

        public const string States = "States";

        public const string Status = "Status";

        public const string StreetAddress = "StreetAddress";

        public const string SupervisionWindow = "SupervisionWindow";

        public const string SyncByte = "SyncByte";

        public const string TapWatch2Index = "TapWatch2Index";

        public const string Timestamp = "Timestamp";

        public const string TotalSegments = "TotalSegments";

        public const string Transmitter = "Transmitter";

        public const string TransmitterCount = "TransmitterCount";

        /// <summary>
        /// Shares its text with Model above; editing either literal separates two names that are
        /// otherwise identical.
        /// </summary>
        public const string TransmitterModel = "TransmitterModel";

        public const string TransmitterModels = "TransmitterModels";

        public const string Transmitters = "Transmitters";

        /// <summary>
        /// Shares its text with SerialNumber above, so both resolve to the same XML name.
        /// </summary>
        public const string TransmitterSerialNumber = "TransmitterSerialNumber";

        public const string Type = "Type";

        public const string Unit = "Unit";

        public const string UnitCount = "UnitCount";

        public const string UnitMeter = "UnitMeter";

        public const string UnitMeters = "UnitMeters";

        /// <summary>
        /// Defined by reference to Unit rather than by a literal, so UnitName always carries
        /// whatever text Unit holds, which is currently Unit.
        /// </summary>
        public const string UnitName = Unit;

        public const string UnitRegistration = "UnitRegistration";

        public const string UnitRegistrations = "UnitRegistrations";

        public const string Units = "Units";

        public const string UserName = "UserName";

        public const string UtilityType = "UtilityType";

        public const string UtilityTypes = "UtilityTypes";

        /// <summary>
        /// Value is the last name in the list and, like most entries, its text equals its member
        /// name.
        /// </summary>
        public const string Value = "Value";
    }
}
