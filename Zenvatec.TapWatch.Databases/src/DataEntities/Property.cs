/*
 * Represents one monitored site as a LINQ to SQL entity and data contract, and moves its data
 * between the local database and the logger-side tables in the static PgTables. Each mapped column
 * setter raises PropertyChanging before and PropertyChanged after a real change, and the data
 * context's change tracking relies on this. Before reconciling child records, both sync methods
 * call LoadIds. LoadIds fills per-instance ID and serial-number dictionaries that the delete
 * checks and the add-or-update loops then read. The serializing flag ties the serialization
 * callbacks to the association getters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using Zenvatec.DataLogger.EzIpClient;
using Zenvatec.TapWatch.LoggerWare.PgDatabase;
using Zenvatec.TapWatch.Databases.Properties;
using Settings = Zenvatec.TapWatch.Databases.Properties.Settings;
using TimeZone = System.TimeZone;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
  /// <summary>
  /// Properties that are monitored by Tapwatch systems.
  /// </summary>
  [DataContract]
  [Table]
  public class Property : INotifyPropertyChanging, INotifyPropertyChanged
  {
    /// <summary>
    /// Backing fields for the mapped columns. Each Column names its field through Storage, so LINQ
    /// to SQL reads and writes these fields directly when it materializes a row. Loading from the
    /// database therefore raises no change events; only assignments through the public setters do.
    /// </summary>
    private Guid _ID;
    private string _Name;
    private string _CreatedBy;
    private string _ModifiedBy;
    private DateTime? _LastModified;
    private string _LastModifier;
    private string _Code;
    private string _PropertyManagementCompany;
    private string _PropertyManagementContact;
    private string _PropertyManagementPhone;
    private string _PropertyManagementFax;
    private string _PropertyManagementEmail;
    private string _ContactName;
    private string _ContactPhone;
    private string _ContactEmail;
    private DateTime? _LastSynchronizedOn;
    private string _StreetAddress;
    private string _City;
    private string _State;
    private string _ZipCode;
    private string _Country;
    private int? _DataLoggerIPAddressOctet1;
    private int? _DataLoggerIPAddressOctet2;
    private int? _DataLoggerIPAddressOctet3;
    private int? _DataLoggerIPAddressOctet4;
    private string _DataLoggerModemNumberAreaCode;
    private string _DataLoggerModemNumber;
    private string _DataLoggerDialingPrefix;
    private string _DataLoggerDialingSuffix;
    private int? _DataLoggerRingCountBeforeAnswer;
    private bool? _DataLoggerDialAreaCode;
    private int? _RbcServerIPAddressOctet1;
    private int? _RbcServerIPAddressOctet2;
    private int? _RbcServerIPAddressOctet3;
    private int? _RbcServerIPAddressOctet4;
    private string _RbcServerModemNumberAreaCode;
    private string _RbcServerModemNumber;
    private string _RbcServerModemAlt1NumberAreaCode;
    private string _RbcServerModemAlt1Number;
    private string _RbcServerModemAlt2NumberAreaCode;
    private string _RbcServerModemAlt2Number;
    private string _RbcServerDialingPrefix;
    private string _RbcServerDialingSuffix;
    private bool? _RbcServerDialAreaCode;
    private int? _SupervisionWindow;
    private string _TxidFormat;
    private string _PmtFormat;
    private string _DataLoggerTimeZone;
    private string _DataLoggerTime;
    private string _LastOutFileDestination;
    /// <summary>
    /// Raw configuration blob. Its setter compares array references, not contents.
    /// </summary>
    private byte[] _Configuration;
    /// <summary>
    /// The only non-nullable flag among these fields. A new instance starts at false, and OnCreated
    /// does not change that.
    /// </summary>
    private bool _IsConfigurationNew;
    private string _DataLoggerBiosRevision;
    private string _RemoteAccessDialNumber;
    private string _RemoteAccessUserName;
    private string _RemoteAccessPassword;
    private string _RemoteAccessEntryName;
    private string _NetworkAddress;
    private bool? _IsMonitored;
    private DateTime? _LastPublished;
    private string _Location;
    private string _SyncByte;
    private int? _ModemRings;
    private string _DataLoggerOperatingSystem;
    private bool? _DataLoggerSoftwareIsLoaded;
    private bool? _LastConnectionAttemptFailed;
    private string _SecurityCipherText;
    private string _ServerRemoteAccessDialNumberPrimary;
    private string _ServerRemoteAccessDialNumberSecondary;
    private string _ServerRemoteAccessDialNumberTertiary;
    private string _ServerNetworkAddress;
    private string _GatewayModel;
    private string _GatewayLocation;
    private string _GatewaySerialNumber;
    private DateTime? _GatewayLastCheckedIn;
    private string _DataLoggerSoftwareVersion;
    private byte[] _DataLoggerSoftwareContent;
    private DateTime? _DataLoggerManufactured;
    private string _SerialNumberType;
    private int? _PeriodsToSync;
    private Guid? _NetworkKey;
    private string _DataLoggerSpecs;
    private int? _LogDataRetentionDays;
    private DateTime? _LogDataLastPurged;
    private bool? _PurgeDataAfterSync;
    private bool? _TruncateDataOnExcelExport;
    private int? _Action;
    private int? _FaSiteType;
    private int? _NumberOfGateways;
    private string _SiteSchemaVersion;
    private bool? _DSTEnabled;
    private string _FieldsChanged;
    private string _DataLoggerSerialNumber;
    private string _DataLoggerModel;
    /// <summary>
    /// Storage for the IsTapWatchComSite property. The field name and the public name differ, and
    /// the column takes the public name.
    /// </summary>
    private bool? _RdlConnectionMethod;
    private int? _ReadsPeriod;
    private int? _DataLoggerSecureMode;
    private DateTime? _CheckinLatest;
    private int? _CheckinCount;
    private int? _TotalDeviceCheckinCount;
    /// <summary>
    /// The association collections are created in Initialize rather than at declaration.
    /// OnDeserializing can then rebuild them with their attach and detach handlers when the
    /// serializer skips the constructor.
    /// </summary>
    private EntitySet<Building> _Buildings;
    private EntitySet<Transmitter> _Transmitters;
    private EntitySet<Repeater> _Repeaters;
    private EntitySet<DataLoggerCommunication> _DataLoggerCommunications;
    /// <summary>
    /// Single-valued association. It starts as a default EntityRef with nothing loaded or assigned,
    /// and Initialize resets it to that state again.
    /// </summary>
    private EntityRef<PropertyAppointment> _PropertyAppointment;
    private EntitySet<DataLoggerMessage> _DataLoggerMessages;
    private EntitySet<ServiceNote> _ServiceNotes;
    private EntitySet<PropertyGroup> _PropertyGroups;
    private EntitySet<AppointmentEvent> _AppointmentEvents;
    /// <summary>
    /// True only between OnSerializing and OnSerialized. While it is set, the association getters
    /// return null for collections that were never loaded.
    /// </summary>
    private bool serializing;

    /// <summary>
    /// Creates a a new Property with generated ID.
    /// </summary>
    public Property()
    {
      // Initialize wires the association sets and then calls OnCreated. Every new Property
      // therefore already has a fresh ID, a Created timestamp and the configured defaults before
      // the caller sets anything.
      Initialize();
    }

    #region Table mapping

    /// <summary>
    /// The property's unique id.
    /// </summary>
    [Column(Storage = "_ID", DbType = "UniqueIdentifier", IsPrimaryKey = true)]
    [DataMember(Order = 1)]
    public Guid ID
    {
      get { return this._ID; }
      set
      {
        // The setter raises events only when the value really differs. SendPropertyChanging must
        // run before the field is written so the change tracker can capture the original value
        // before the entity becomes dirty. The same compare, notify, assign, notify order is used
        // by the other column setters below.
        if (this._ID != value)
        {
          this.SendPropertyChanging();
          this._ID = value;
          this.SendPropertyChanged("ID");
        }
      }
    }

    /// <summary>
    /// The property's name.
    /// </summary>
    [DataMember(Order = 2)]
    [Column(Storage = "_Name", CanBeNull = false)]
    public string Name
    {
      get { return this._Name; }
      set
      {
        // The column is declared non-nullable. IsValid further requires Name to be non-empty, and
        // SynchronizePublish copies it to the logger record.
        if (this._Name != value)
        {
          this.SendPropertyChanging();
          this._Name = value;
          this.SendPropertyChanged("Name");
        }
      }
    }

    /// <summary>
    /// When the record was first created.
    /// </summary>
    [Column(Storage = "_Created", DbType = "DateTime", UpdateCheck = UpdateCheck.Never)]
    [DataMember(Order = 3)]
    public DateTime? Created
    {
      // UpdateCheck.Never keeps Created and Modified out of LINQ to SQL's optimistic concurrency
      // comparison. A change to either timestamp made elsewhere therefore does not by itself cause
      // a change conflict on submit.
      get { return this._Created; }
      set
      {
        if (this._Created != value)
        {
          this.SendPropertyChanging();
          this._Created = value;
          this.SendPropertyChanged("Created");
        }
      }
    }

    /// <summary>
    /// The user who created the record.
    /// </summary>
    [Column(Storage = "_CreatedBy")]
    [DataMember(Order = 4)]
    public string CreatedBy
    {
      get { return this._CreatedBy; }
      set
      {
        if (this._CreatedBy != value)
        {
          this.SendPropertyChanging();
          this._CreatedBy = value;
          this.SendPropertyChanged("CreatedBy");
        }
      }
    }

    /// <summary>
    /// When the record was last modified.
    /// </summary>
    [Column(Storage = "_Modified", DbType = "DateTime", UpdateCheck = UpdateCheck.Never)]
    [DataMember(Order = 5)]
    public DateTime? Modified
    {
      get { return this._Modified; }
      set
      {
        // Both sync methods set Modified together with LastPublished, so after a successful
        // publish or retrieve the two hold the same instant.
        if (this._Modified != value)
        {
          this.SendPropertyChanging();
          this._Modified = value;
          this.SendPropertyChanged("Modified");
        }
      }
    }

    /// <summary>
    /// The user who modified the record.
    /// </summary>
    [Column(Storage = "_ModifiedBy")]
    [DataMember(Order = 6)]
    public string ModifiedBy
    {
      get { return this._ModifiedBy; }
      set
      {
        if (this._ModifiedBy != value)
        {
          this.SendPropertyChanging();
          this._ModifiedBy = value;
          this.SendPropertyChanged("ModifiedBy");
        }
      }
    }

    /// <summary>
    /// When the record was last modified by another user.
    /// </summary>
    [Column(Storage = "_LastModified", DbType = "DateTime")]
    [DataMember(Order = 7)]
    public DateTime? LastModified
    {
      get { return this._LastModified; }
      set
      {
        if (this._LastModified != value)
        {
          this.SendPropertyChanging();
          this._LastModified = value;
          this.SendPropertyChanged("LastModified");
        }
      }
    }

    /// <summary>
    /// The last user to modify this record.
    /// </summary>
    [Column(Storage = "_LastModifier")]
    [DataMember(Order = 8)]
    public string LastModifier
    {
      get { return this._LastModifier; }
      set
      {
        if (this._LastModifier != value)
        {
          this.SendPropertyChanging();
          this._LastModifier = value;
          this.SendPropertyChanged("LastModifier");
        }
      }
    }

    /// <summary>
    /// Code is copied to the logger record on publish and overwritten from it on a full or summary
    /// retrieve. It must be non-empty for IsValid, and Delete saves it to DeletedPropertyCode.
    /// </summary>
    [DataMember(Order = 9)]
    [Column(Storage = "_Code")]
    public string Code
    {
      get { return this._Code; }
      set
      {
        if (this._Code != value)
        {
          this.SendPropertyChanging();
          this._Code = value;
          this.SendPropertyChanged("Code");
        }
      }
    }

    [Column(Storage = "_PropertyManagementCompany")]
    [DataMember(Order = 10)]
    public string PropertyManagementCompany
    {
      get { return this._PropertyManagementCompany; }
      set
      {
        if (this._PropertyManagementCompany != value)
        {
          this.SendPropertyChanging();
          this._PropertyManagementCompany = value;
          this.SendPropertyChanged("PropertyManagementCompany");
        }
      }
    }

    [DataMember(Order = 11)]
    [Column(Storage = "_PropertyManagementContact")]
    public string PropertyManagementContact
    {
      get { return this._PropertyManagementContact; }
      set
      {
        if (this._PropertyManagementContact != value)
        {
          this.SendPropertyChanging();
          this._PropertyManagementContact = value;
          this.SendPropertyChanged("PropertyManagementContact");
        }
      }
    }

    [DataMember(Order = 12)]
    [Column(Storage = "_PropertyManagementPhone")]
    public string PropertyManagementPhone
    {
      get { return this._PropertyManagementPhone; }
      set
      {
        if (this._PropertyManagementPhone != value)
        {
          this.SendPropertyChanging();
          this._PropertyManagementPhone = value;
          this.SendPropertyChanged("PropertyManagementPhone");
        }
      }
    }

    [Column(Storage = "_PropertyManagementFax")]
    [DataMember(Order = 13)]
    public string PropertyManagementFax
    {
      get { return this._PropertyManagementFax; }
      set
      {
        if (this._PropertyManagementFax != value)
        {
          this.SendPropertyChanging();
          this._PropertyManagementFax = value;
          this.SendPropertyChanged("PropertyManagementFax");
        }
      }
    }

    [DataMember(Order = 14)]
    [Column(Storage = "_PropertyManagementEmail")]
    public string PropertyManagementEmail
    {
      get { return this._PropertyManagementEmail; }
      set
      {
        if (this._PropertyManagementEmail != value)
        {
          this.SendPropertyChanging();
          this._PropertyManagementEmail = value;
          this.SendPropertyChanged("PropertyManagementEmail");
        }
      }
    }

    [Column(Storage = "_ContactName")]
    [DataMember(Order = 15)]
    public string ContactName
    {
      get { return this._ContactName; }
      set
      {
        if (this._ContactName != value)
        {
          this.SendPropertyChanging();
          this._ContactName = value;
          this.SendPropertyChanged("ContactName");
        }
      }
    }

    [DataMember(Order = 16)]
    [Column(Storage = "_ContactPhone")]
    public string ContactPhone
    {
      get { return this._ContactPhone; }
      set
      {
        if (this._ContactPhone != value)
        {
          this.SendPropertyChanging();
          this._ContactPhone = value;
          this.SendPropertyChanged("ContactPhone");
        }
      }
    }

    [Column(Storage = "_ContactEmail")]
    [DataMember(Order = 17)]
    public string ContactEmail
    {
      get { return this._ContactEmail; }
      set
      {
        if (this._ContactEmail != value)
        {
          this.SendPropertyChanging();
          this._ContactEmail = value;
          this.SendPropertyChanged("ContactEmail");
        }
      }
    }

    [DataMember(Order = 18)]
    [Column(Storage = "_LastSynchronizedOn")]
    public DateTime? LastSynchronizedOn
    {
      get { return this._LastSynchronizedOn; }
      set
      {
        if (this._LastSynchronizedOn != value)
        {
          this.SendPropertyChanging();
          this._LastSynchronizedOn = value;
          this.SendPropertyChanged("LastSynchronizedOn");
        }
      }
    }

    [DataMember(Order = 19)]
    [Column(Storage = "_StreetAddress")]
    public string StreetAddress
    {
      get { return this._StreetAddress; }
      set
      {
        if (this._StreetAddress != value)
        {
          this.SendPropertyChanging();
          this._StreetAddress = value;
          this.SendPropertyChanged("StreetAddress");
        }
      }
    }

    [Column(Storage = "_City")]
    [DataMember(Order = 20)]
    public string City
    {
      get { return this._City; }
      set
      {
        if (this._City != value)
        {
          this.SendPropertyChanging();
          this._City = value;
          this.SendPropertyChanged("City");
        }
      }
    }

    [DataMember(Order = 21)]
    [Column(Storage = "_State")]
    public string State
    {
      get { return this._State; }
      set
      {
        if (this._State != value)
        {
          this.SendPropertyChanging();
          this._State = value;
          this.SendPropertyChanged("State");
        }
      }
    }

    [DataMember(Order = 22)]
    [Column(Storage = "_ZipCode")]
    public string ZipCode
    {
      get { return this._ZipCode; }
      set
      {
        if (this._ZipCode != value)
        {
          this.SendPropertyChanging();
          this._ZipCode = value;
          this.SendPropertyChanged("ZipCode");
        }
      }
    }

    [Column(Storage = "_Country")]
    [DataMember(Order = 23)]
    public string Country
    {
      get { return this._Country; }
      set
      {
        if (this._Country != value)
        {
          this.SendPropertyChanging();
          this._Country = value;
          this.SendPropertyChanged("Country");
        }
      }
    }

    /// <summary>
    /// The address is stored as four separate nullable octets. DataLoggerIPAddress rebuilds an
    /// address only when all four have values, and FormatDataLoggerIPAddress writes all four
    /// together.
    /// </summary>
    [DataMember(Order = 24)]
    [Column(Storage = "_DataLoggerIPAddressOctet1")]
    public int? DataLoggerIPAddressOctet1
    {
      get { return this._DataLoggerIPAddressOctet1; }
      set
      {
        if (this._DataLoggerIPAddressOctet1 != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerIPAddressOctet1 = value;
          this.SendPropertyChanged("DataLoggerIPAddressOctet1");
        }
      }
    }

    [DataMember(Order = 25)]
    [Column(Storage = "_DataLoggerIPAddressOctet2")]
    public int? DataLoggerIPAddressOctet2
    {
      get { return this._DataLoggerIPAddressOctet2; }
      set
      {
        if (this._DataLoggerIPAddressOctet2 != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerIPAddressOctet2 = value;
          this.SendPropertyChanged("DataLoggerIPAddressOctet2");
        }
      }
    }

    [Column(Storage = "_DataLoggerIPAddressOctet3")]
    [DataMember(Order = 26)]
    public int? DataLoggerIPAddressOctet3
    {
      get { return this._DataLoggerIPAddressOctet3; }
      set
      {
        if (this._DataLoggerIPAddressOctet3 != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerIPAddressOctet3 = value;
          this.SendPropertyChanged("DataLoggerIPAddressOctet3");
        }
      }
    }

    [Column(Storage = "_DataLoggerIPAddressOctet4")]
    [DataMember(Order = 27)]
    public int? DataLoggerIPAddressOctet4
    {
      get { return this._DataLoggerIPAddressOctet4; }
      set
      {
        if (this._DataLoggerIPAddressOctet4 != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerIPAddressOctet4 = value;
          this.SendPropertyChanged("DataLoggerIPAddressOctet4");
        }
      }
    }

    /// <summary>
    /// Combined by DataLoggerDialNumber with the prefix, number and suffix. It is included only
    /// when DataLoggerDialAreaCode is true.
    /// </summary>
    [DataMember(Order = 28)]
    [Column(Storage = "_DataLoggerModemNumberAreaCode")]
    public string DataLoggerModemNumberAreaCode
    {
      get { return this._DataLoggerModemNumberAreaCode; }
      set
      {
        if (this._DataLoggerModemNumberAreaCode != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerModemNumberAreaCode = value;
          this.SendPropertyChanged("DataLoggerModemNumberAreaCode");
        }
      }
    }

    [DataMember(Order = 29)]
    [Column(Storage = "_DataLoggerModemNumber")]
    public string DataLoggerModemNumber
    {
      get { return this._DataLoggerModemNumber; }
      set
      {
        if (this._DataLoggerModemNumber != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerModemNumber = value;
          this.SendPropertyChanged("DataLoggerModemNumber");
        }
      }
    }

    [DataMember(Order = 30)]
    [Column(Storage = "_DataLoggerDialingPrefix")]
    public string DataLoggerDialingPrefix
    {
      get { return this._DataLoggerDialingPrefix; }
      set
      {
        if (this._DataLoggerDialingPrefix != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerDialingPrefix = value;
          this.SendPropertyChanged("DataLoggerDialingPrefix");
        }
      }
    }

    [DataMember(Order = 31)]
    [Column(Storage = "_DataLoggerDialingSuffix")]
    public string DataLoggerDialingSuffix
    {
      get { return this._DataLoggerDialingSuffix; }
      set
      {
        if (this._DataLoggerDialingSuffix != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerDialingSuffix = value;
          this.SendPropertyChanged("DataLoggerDialingSuffix");
        }
      }
    }

    [Column(Storage = "_DataLoggerRingCountBeforeAnswer")]
    [DataMember(Order = 32)]
    public int? DataLoggerRingCountBeforeAnswer
    {
      get
      {
        return this._DataLoggerRingCountBeforeAnswer;
      }
      set
      {
        if (this._DataLoggerRingCountBeforeAnswer != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerRingCountBeforeAnswer = value;
          this.SendPropertyChanged("DataLoggerRingCountBeforeAnswer");
        }
      }
    }

    [DataMember(Order = 33)]
    [Column(Storage = "_DataLoggerDialAreaCode")]
    public bool? DataLoggerDialAreaCode
    {
      get { return this._DataLoggerDialAreaCode; }
      set
      {
        // Lifted nullable comparison, so changing null to false counts as a change and raises both
        // events. DataLoggerDialNumber treats null the same as false.
        if (this._DataLoggerDialAreaCode != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerDialAreaCode = value;
          this.SendPropertyChanged("DataLoggerDialAreaCode");
        }
      }
    }

    [DataMember(Order = 34)]
    [Column(Storage = "_RbcServerIPAddressOctet1")]
    public int? RbcServerIPAddressOctet1
    {
      get { return this._RbcServerIPAddressOctet1; }
      set
      {
        if (this._RbcServerIPAddressOctet1 != value)
        {
          this.SendPropertyChanging();
          this._RbcServerIPAddressOctet1 = value;
          this.SendPropertyChanged("RbcServerIPAddressOctet1");
        }
      }
    }

    [DataMember(Order = 35)]
    [Column(Storage = "_RbcServerIPAddressOctet2")]
    public int? RbcServerIPAddressOctet2
    {
      get { return this._RbcServerIPAddressOctet2; }
      set
      {
        if (this._RbcServerIPAddressOctet2 != value)
        {
          this.SendPropertyChanging();
          this._RbcServerIPAddressOctet2 = value;
          this.SendPropertyChanged("RbcServerIPAddressOctet2");
        }
      }
    }

    [DataMember(Order = 36)]
    [Column(Storage = "_RbcServerIPAddressOctet3")]
    public int? RbcServerIPAddressOctet3
    {
      get { return this._RbcServerIPAddressOctet3; }
      set
      {
        if (this._RbcServerIPAddressOctet3 != value)
        {
          this.SendPropertyChanging();
          this._RbcServerIPAddressOctet3 = value;
          this.SendPropertyChanged("RbcServerIPAddressOctet3");
        }
      }
    }

    [DataMember(Order = 37)]
    [Column(Storage = "_RbcServerIPAddressOctet4")]
    public int? RbcServerIPAddressOctet4
    {
      get { return this._RbcServerIPAddressOctet4; }
      set
      {
        if (this._RbcServerIPAddressOctet4 != value)
        {
          this.SendPropertyChanging();
          this._RbcServerIPAddressOctet4 = value;
          this.SendPropertyChanged("RbcServerIPAddressOctet4");
        }
      }
    }

    [DataMember(Order = 38)]
    [Column(Storage = "_RbcServerModemNumberAreaCode")]
    public string RbcServerModemNumberAreaCode
    {
      get { return this._RbcServerModemNumberAreaCode; }
      set
      {
        if (this._RbcServerModemNumberAreaCode != value)
        {
          this.SendPropertyChanging();
          this._RbcServerModemNumberAreaCode = value;
          this.SendPropertyChanged("RbcServerModemNumberAreaCode");
        }
      }
    }

    [Column(Storage = "_RbcServerModemNumber")]
    [DataMember(Order = 39)]
    public string RbcServerModemNumber
    {
      get { return this._RbcServerModemNumber; }
      set
      {
        if (this._RbcServerModemNumber != value)
        {
          this.SendPropertyChanging();
          this._RbcServerModemNumber = value;
          this.SendPropertyChanged("RbcServerModemNumber");
        }
      }
    }

    [DataMember(Order = 40)]
    [Column(Storage = "_RbcServerModemAlt1NumberAreaCode")]
    public string RbcServerModemAlt1NumberAreaCode
    {
      get { return this._RbcServerModemAlt1NumberAreaCode; }
      set
      {
        if (this._RbcServerModemAlt1NumberAreaCode != value)
        {
          this.SendPropertyChanging();
          this._RbcServerModemAlt1NumberAreaCode = value;
          this.SendPropertyChanged("RbcServerModemAlt1NumberAreaCode");
        }
      }
    }

    [DataMember(Order = 41)]
    [Column(Storage = "_RbcServerModemAlt1Number")]
    public string RbcServerModemAlt1Number
    {
      get { return this._RbcServerModemAlt1Number; }
      set
      {
        if (this._RbcServerModemAlt1Number != value)
        {
          this.SendPropertyChanging();
          this._RbcServerModemAlt1Number = value;
          this.SendPropertyChanged("RbcServerModemAlt1Number");
        }
      }
    }

    [DataMember(Order = 42)]
    [Column(Storage = "_RbcServerModemAlt2NumberAreaCode")]
    public string RbcServerModemAlt2NumberAreaCode
    {
      get { return this._RbcServerModemAlt2NumberAreaCode; }
      set
      {
        if (this._RbcServerModemAlt2NumberAreaCode != value)
        {
          this.SendPropertyChanging();
          this._RbcServerModemAlt2NumberAreaCode = value;
          this.SendPropertyChanged("RbcServerModemAlt2NumberAreaCode");
        }
      }
    }

    [DataMember(Order = 43)]
    [Column(Storage = "_RbcServerModemAlt2Number")]
    public string RbcServerModemAlt2Number
    {
      get { return this._RbcServerModemAlt2Number; }
      set
      {
        if (this._RbcServerModemAlt2Number != value)
        {
          this.SendPropertyChanging();
          this._RbcServerModemAlt2Number = value;
          this.SendPropertyChanged("RbcServerModemAlt2Number");
        }
      }
    }

    [DataMember(Order = 44)]
    [Column(Storage = "_RbcServerDialingPrefix")]
    public string RbcServerDialingPrefix
    {
      get { return this._RbcServerDialingPrefix; }
      set
      {
        if (this._RbcServerDialingPrefix != value)
        {
          this.SendPropertyChanging();
          this._RbcServerDialingPrefix = value;
          this.SendPropertyChanged("RbcServerDialingPrefix");
        }
      }
    }

    [DataMember(Order = 45)]
    [Column(Storage = "_RbcServerDialingSuffix")]
    public string RbcServerDialingSuffix
    {
      get { return this._RbcServerDialingSuffix; }
      set
      {
        if (this._RbcServerDialingSuffix != value)
        {
          this.SendPropertyChanging();
          this._RbcServerDialingSuffix = value;
          this.SendPropertyChanged("RbcServerDialingSuffix");
        }
      }
    }

    [DataMember(Order = 46)]
    [Column(Storage = "_RbcServerDialAreaCode")]
    public bool? RbcServerDialAreaCode
    {
      get { return this._RbcServerDialAreaCode; }
      set
      {
        if (this._RbcServerDialAreaCode != value)
        {
          this.SendPropertyChanging();
          this._RbcServerDialAreaCode = value;
          this.SendPropertyChanged("RbcServerDialAreaCode");
        }
      }
    }

    [DataMember(Order = 47)]
    [Column(Storage = "_SupervisionWindow")]
    public int? SupervisionWindow
    {
      // Stored in hours. DeviceSupervisionWindow falls back to the configured default when this is
      // null, and SynchronizePublish copies the nullable value unchanged.
      get { return this._SupervisionWindow; }
      set
      {
        if (this._SupervisionWindow != value)
        {
          this.SendPropertyChanging();
          this._SupervisionWindow = value;
          this.SendPropertyChanged("SupervisionWindow");
        }
      }
    }

    [DataMember(Order = 48)]
    [Column(Storage = "_TxidFormat")]
    public string TxidFormat
    {
      get { return this._TxidFormat; }
      set
      {
        if (this._TxidFormat != value)
        {
          this.SendPropertyChanging();
          this._TxidFormat = value;
          this.SendPropertyChanged("TxidFormat");
        }
      }
    }

    [DataMember(Order = 49)]
    [Column(Storage = "_PmtFormat")]
    public string PmtFormat
    {
      get { return this._PmtFormat; }
      set
      {
        if (this._PmtFormat != value)
        {
          this.SendPropertyChanging();
          this._PmtFormat = value;
          this.SendPropertyChanged("PmtFormat");
        }
      }
    }

    [Column(Storage = "_DataLoggerTimeZone")]
    [DataMember(Order = 50)]
    public string DataLoggerTimeZone
    {
      // A time zone name. RdlTimeZoneInfo looks it up as a system time zone ID. OnCreated seeds it
      // with the machine's standard-time name, and SynchronizePublish sends that name when the
      // field is empty.
      get { return this._DataLoggerTimeZone; }
      set
      {
        if (this._DataLoggerTimeZone != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerTimeZone = value;
          this.SendPropertyChanged("DataLoggerTimeZone");
        }
      }
    }

    [Column(Storage = "_DataLoggerTime")]
    [DataMember(Order = 51)]
    public string DataLoggerTime
    {
      get { return this._DataLoggerTime; }
      set
      {
        if (this._DataLoggerTime != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerTime = value;
          this.SendPropertyChanged("DataLoggerTime");
        }
      }
    }

    /// <summary>
    /// The member name differs from its storage field. Because the Column attribute gives no Name,
    /// LINQ to SQL maps it to a column named after the member, OutFileDestination.
    /// </summary>
    [Column(Storage = "_LastOutFileDestination")]
    [DataMember(Order = 52)]
    public string OutFileDestination
    {
      get { return this._LastOutFileDestination; }
      set
      {
        if (this._LastOutFileDestination != value)
        {
          this.SendPropertyChanging();
          this._LastOutFileDestination = value;
          this.SendPropertyChanged("OutFileDestination");
        }
      }
    }

    [Column(Storage = "_Configuration")]
    [DataMember(Order = 53)]
    public byte[] Configuration
    {
      get { return this._Configuration; }
      set
      {
        // For byte arrays, != compares references. Assigning a new array with identical contents
        // still raises both events and marks the entity changed, while mutating the existing array
        // in place raises nothing.
        if (this._Configuration != value)
        {
          this.SendPropertyChanging();
          this._Configuration = value;
          this.SendPropertyChanged("Configuration");
        }
      }
    }

    [DataMember(Order = 54)]
    [Column(Storage = "_IsConfigurationNew")]
    public bool IsConfigurationNew
    {
      get { return this._IsConfigurationNew; }
      set
      {
        if (this._IsConfigurationNew != value)
        {
          this.SendPropertyChanging();
          this._IsConfigurationNew = value;
          this.SendPropertyChanged("IsConfigurationNew");
        }
      }
    }

    [Column(Storage = "_DataLoggerBiosRevision")]
    [DataMember(Order = 55)]
    public string DataLoggerBiosRevision
    {
      get { return this._DataLoggerBiosRevision; }
      set
      {
        if (this._DataLoggerBiosRevision != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerBiosRevision = value;
          this.SendPropertyChanged("DataLoggerBiosRevision");
        }
      }
    }

    [Column(Storage = "_RemoteAccessDialNumber")]
    [DataMember(Order = 56)]
    public string RemoteAccessDialNumber
    {
      get { return this._RemoteAccessDialNumber; }
      set
      {
        if (this._RemoteAccessDialNumber != value)
        {
          this.SendPropertyChanging();
          this._RemoteAccessDialNumber = value;
          this.SendPropertyChanged("RemoteAccessDialNumber");
        }
      }
    }

    [DataMember(Order = 57)]
    [Column(Storage = "_RemoteAccessUserName")]
    public string RemoteAccessUserName
    {
      get { return this._RemoteAccessUserName; }
      set
      {
        if (this._RemoteAccessUserName != value)
        {
          this.SendPropertyChanging();
          this._RemoteAccessUserName = value;
          this.SendPropertyChanged("RemoteAccessUserName");
        }
      }
    }

    [DataMember(Order = 58)]
    [Column(Storage = "_RemoteAccessPassword")]
    public string RemoteAccessPassword
    {
      get { return this._RemoteAccessPassword; }
      set
      {
        if (this._RemoteAccessPassword != value)
        {
          this.SendPropertyChanging();
          this._RemoteAccessPassword = value;
          this.SendPropertyChanged("RemoteAccessPassword");
        }
      }
    }

    [DataMember(Order = 59)]
    [Column(Storage = "_RemoteAccessEntryName")]
    public string RemoteAccessEntryName
    {
      get { return this._RemoteAccessEntryName; }
      set
      {
        if (this._RemoteAccessEntryName != value)
        {
          this.SendPropertyChanging();
          this._RemoteAccessEntryName = value;
          this.SendPropertyChanged("RemoteAccessEntryName");
        }
      }
    }

    [DataMember(Order = 60)]
    [Column(Storage = "_NetworkAddress")]
    public string NetworkAddress
    {
      get { return this._NetworkAddress; }
      set
      {
        if (this._NetworkAddress != value)
        {
          this.SendPropertyChanging();
          this._NetworkAddress = value;
          this.SendPropertyChanged("NetworkAddress");
        }
      }
    }

    [DataMember(Order = 61)]
    [Column(Storage = "_IsMonitored")]
    public bool? IsMonitored
    {
      get { return this._IsMonitored; }
      set
      {
        if (this._IsMonitored != value)
        {
          this.SendPropertyChanging();
          this._IsMonitored = value;
          this.SendPropertyChanged("IsMonitored");
        }
      }
    }

    /// <summary>
    /// Watermark for SynchronizePublish: child records whose Modified is later than this are
    /// resent. While it is null, each comparison with it is false, so children already known to the
    /// logger are skipped.
    /// </summary>
    [DataMember(Order = 62)]
    [Column(Storage = "_LastPublished")]
    public DateTime? LastPublished
    {
      get { return this._LastPublished; }
      set
      {
        if (this._LastPublished != value)
        {
          this.SendPropertyChanging();
          this._LastPublished = value;
          this.SendPropertyChanged("LastPublished");
        }
      }
    }

    /// <summary>
    /// Public name and storage differ. The mapped column is DataLoggerLocation, the member name.
    /// </summary>
    [DataMember(Order = 63)]
    [Column(Storage = "_Location")]
    public string DataLoggerLocation
    {
      get { return this._Location; }
      set
      {
        if (this._Location != value)
        {
          this.SendPropertyChanging();
          this._Location = value;
          this.SendPropertyChanged("DataLoggerLocation");
        }
      }
    }

    [DataMember(Order = 64)]
    [Column(Storage = "_SyncByte")]
    public string SyncByte
    {
      get { return this._SyncByte; }
      set
      {
        if (this._SyncByte != value)
        {
          this.SendPropertyChanging();
          this._SyncByte = value;
          this.SendPropertyChanged("SyncByte");
        }
      }
    }

    [DataMember(Order = 65)]
    [Column(Storage = "_ModemRings")]
    public int? ModemRings
    {
      get { return this._ModemRings; }
      set
      {
        if (this._ModemRings != value)
        {
          this.SendPropertyChanging();
          this._ModemRings = value;
          this.SendPropertyChanged("ModemRings");
        }
      }
    }

    [DataMember(Order = 66)]
    [Column(Storage = "_DataLoggerOperatingSystem")]
    public string DataLoggerOperatingSystem
    {
      get { return this._DataLoggerOperatingSystem; }
      set
      {
        if (this._DataLoggerOperatingSystem != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerOperatingSystem = value;
          this.SendPropertyChanged("DataLoggerOperatingSystem");
        }
      }
    }

    [DataMember(Order = 67)]
    [Column(Storage = "_DataLoggerSoftwareIsLoaded")]
    public bool? DataLoggerSoftwareIsLoaded
    {
      get { return this._DataLoggerSoftwareIsLoaded; }
      set
      {
        if (this._DataLoggerSoftwareIsLoaded != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerSoftwareIsLoaded = value;
          this.SendPropertyChanged("DataLoggerSoftwareIsLoaded");
        }
      }
    }

    [DataMember(Order = 68)]
    [Column(Storage = "_LastConnectionAttemptFailed")]
    public bool? LastConnectionAttemptFailed
    {
      get { return this._LastConnectionAttemptFailed; }
      set
      {
        if (this._LastConnectionAttemptFailed != value)
        {
          this.SendPropertyChanging();
          this._LastConnectionAttemptFailed = value;
          this.SendPropertyChanged("LastConnectionAttemptFailed");
        }
      }
    }

    [DataMember(Order = 69)]
    [Column(Storage = "_SecurityCipherText")]
    public string SecurityCipherText
    {
      get { return this._SecurityCipherText; }
      set
      {
        if (this._SecurityCipherText != value)
        {
          this.SendPropertyChanging();
          this._SecurityCipherText = value;
          this.SendPropertyChanged("SecurityCipherText");
        }
      }
    }

    [Column(Storage = "_ServerRemoteAccessDialNumberPrimary")]
    [DataMember(Order = 70)]
    public string ServerRemoteAccessDialNumberPrimary
    {
      get { return this._ServerRemoteAccessDialNumberPrimary; }
      set
      {
        if (this._ServerRemoteAccessDialNumberPrimary != value)
        {
          this.SendPropertyChanging();
          this._ServerRemoteAccessDialNumberPrimary = value;
          this.SendPropertyChanged("ServerRemoteAccessDialNumberPrimary");
        }
      }
    }

    [DataMember(Order = 71)]
    [Column(Storage = "_ServerRemoteAccessDialNumberSecondary")]
    public string ServerRemoteAccessDialNumberSecondary
    {
      get { return this._ServerRemoteAccessDialNumberSecondary; }
      set
      {
        if (this._ServerRemoteAccessDialNumberSecondary != value)
        {
          this.SendPropertyChanging();
          this._ServerRemoteAccessDialNumberSecondary = value;
          this.SendPropertyChanged("ServerRemoteAccessDialNumberSecondary");
        }
      }
    }

    [Column(Storage = "_ServerRemoteAccessDialNumberTertiary")]
    [DataMember(Order = 72)]
    public string ServerRemoteAccessDialNumberTertiary
    {
      get { return this._ServerRemoteAccessDialNumberTertiary; }
      set
      {
        if (this._ServerRemoteAccessDialNumberTertiary != value)
        {
          this.SendPropertyChanging();
          this._ServerRemoteAccessDialNumberTertiary = value;
          this.SendPropertyChanged("ServerRemoteAccessDialNumberTertiary");
        }
      }
    }

    [Column(Storage = "_ServerNetworkAddress")]
    [DataMember(Order = 73)]
    public string ServerNetworkAddress
    {
      get { return this._ServerNetworkAddress; }
      set
      {
        if (this._ServerNetworkAddress != value)
        {
          this.SendPropertyChanging();
          this._ServerNetworkAddress = value;
          this.SendPropertyChanged("ServerNetworkAddress");
        }
      }
    }

    [DataMember(Order = 74)]
    [Column(Storage = "_GatewayModel")]
    public string GatewayModel
    {
      get { return this._GatewayModel; }
      set
      {
        if (this._GatewayModel != value)
        {
          this.SendPropertyChanging();
          this._GatewayModel = value;
          this.SendPropertyChanged("GatewayModel");
        }
      }
    }

    [Column(Storage = "_GatewayLocation")]
    [DataMember(Order = 75)]
    public string GatewayLocation
    {
      get { return this._GatewayLocation; }
      set
      {
        if (this._GatewayLocation != value)
        {
          this.SendPropertyChanging();
          this._GatewayLocation = value;
          this.SendPropertyChanged("GatewayLocation");
        }
      }
    }

    [DataMember(Order = 76)]
    [Column(Storage = "_GatewaySerialNumber")]
    public string GatewaySerialNumber
    {
      get { return this._GatewaySerialNumber; }
      set
      {
        if (this._GatewaySerialNumber != value)
        {
          this.SendPropertyChanging();
          this._GatewaySerialNumber = value;
          this.SendPropertyChanged("GatewaySerialNumber");
        }
      }
    }

    [Column(Storage = "_GatewayLastCheckedIn")]
    [DataMember(Order = 77)]
    public DateTime? GatewayLastCheckedIn
    {
      get { return this._GatewayLastCheckedIn; }
      set
      {
        if (this._GatewayLastCheckedIn != value)
        {
          this.SendPropertyChanging();
          this._GatewayLastCheckedIn = value;
          this.SendPropertyChanged("GatewayLastCheckedIn");
        }
      }
    }

    [Column(Storage = "_DataLoggerSoftwareVersion")]
    [DataMember(Order = 78)]
    public string DataLoggerSoftwareVersion
    {
      get { return this._DataLoggerSoftwareVersion; }
      set
      {
        if (this._DataLoggerSoftwareVersion != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerSoftwareVersion = value;
          this.SendPropertyChanged("DataLoggerSoftwareVersion");
        }
      }
    }

    /// <summary>
    /// Stored as an IMAGE column that may not be null. UpdateCheck.Never keeps the blob out of the
    /// concurrency WHERE clause when an update is sent.
    /// </summary>
    [Column(Storage = "_DataLoggerSoftwareContent", DbType = "IMAGE", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
    [DataMember(Order = 79)]
    public byte[] DataLoggerSoftwareContent
    {
      get { return this._DataLoggerSoftwareContent; }
      set
      {
        if (this._DataLoggerSoftwareContent != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerSoftwareContent = value;
          this.SendPropertyChanged("DataLoggerSoftwareContent");
        }
      }
    }

    [Column(Storage = "_DataLoggerManufactured")]
    [DataMember(Order = 80)]
    public DateTime? DataLoggerManufactured
    {
      get { return this._DataLoggerManufactured; }
      set
      {
        if (this._DataLoggerManufactured != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerManufactured = value;
          this.SendPropertyChanged("DataLoggerManufactured");
        }
      }
    }

    [Column(Storage = "_SerialNumberType")]
    [DataMember(Order = 81)]
    public string SerialNumberType
    {
      get { return this._SerialNumberType; }
      set
      {
        if (this._SerialNumberType != value)
        {
          this.SendPropertyChanging();
          this._SerialNumberType = value;
          this.SendPropertyChanged("SerialNumberType");
        }
      }
    }

    [Column(Storage = "_PeriodsToSync")]
    [DataMember(Order = 82)]
    public int? PeriodsToSync
    {
      get { return this._PeriodsToSync; }
      set
      {
        if (this._PeriodsToSync != value)
        {
          this.SendPropertyChanging();
          this._PeriodsToSync = value;
          this.SendPropertyChanged("PeriodsToSync");
        }
      }
    }

    [Column(Storage = "_NetworkKey")]
    [DataMember(Order = 83)]
    public Guid? NetworkKey
    {
      get { return this._NetworkKey; }
      set
      {
        // SynchronizePublish reads NetworkKey.Value, so publishing a property whose key is null
        // throws inside its try block. The failure is then reported through the status callback
        // and the method returns false.
        if (this._NetworkKey != value)
        {
          this.SendPropertyChanging();
          this._NetworkKey = value;
          this.SendPropertyChanged("NetworkKey");
        }
      }
    }

    [Column(Storage = "_DataLoggerSpecs")]
    [DataMember(Order = 84)]
    public string DataLoggerSpecs
    {
      get { return this._DataLoggerSpecs; }
      set
      {
        if (this._DataLoggerSpecs != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerSpecs = value;
          this.SendPropertyChanged("DataLoggerSpecs");
        }
      }
    }

    [DataMember(Order = 85)]
    [Column(Storage = "_LogDataRetentionDays")]
    public int? LogDataRetentionDays
    {
      get { return this._LogDataRetentionDays; }
      set
      {
        // OnCreated sets this with Convert.ToInt32, which rounds to the nearest even integer. A
        // 30.5-day retention period gives 30, and 31.5 gives 32.
        if (this._LogDataRetentionDays != value)
        {
          this.SendPropertyChanging();
          this._LogDataRetentionDays = value;
          this.SendPropertyChanged("LogDataRetentionDays");
        }
      }
    }

    [Column(Storage = "_LogDataLastPurged")]
    [DataMember(Order = 86)]
    public DateTime? LogDataLastPurged
    {
      get { return this._LogDataLastPurged; }
      set
      {
        if (this._LogDataLastPurged != value)
        {
          this.SendPropertyChanging();
          this._LogDataLastPurged = value;
          this.SendPropertyChanged("LogDataLastPurged");
        }
      }
    }

    [Column(Storage = "_PurgeDataAfterSync")]
    [DataMember(Order = 87)]
    public bool? PurgeDataAfterSync
    {
      get { return this._PurgeDataAfterSync; }
      set
      {
        if (this._PurgeDataAfterSync != value)
        {
          this.SendPropertyChanging();
          this._PurgeDataAfterSync = value;
          this.SendPropertyChanged("PurgeDataAfterSync");
        }
      }
    }

    [Column(Storage = "_TruncateDataOnExcelExport")]
    [DataMember(Order = 88)]
    public bool? TruncateDataOnExcelExport
    {
      get { return this._TruncateDataOnExcelExport; }
      set
      {
        if (this._TruncateDataOnExcelExport != value)
        {
          this.SendPropertyChanging();
          this._TruncateDataOnExcelExport = value;
          this.SendPropertyChanged("TruncateDataOnExcelExport");
        }
      }
    }

    [DataMember(Order = 89)]
    [Column(Storage = "_Action")]
    public int? Action
    {
      get { return this._Action; }
      set
      {
        if (this._Action != value)
        {
          this.SendPropertyChanging();
          this._Action = value;
          this.SendPropertyChanged("Action");
        }
      }
    }

    [Column(Storage = "_FaSiteType")]
    [DataMember(Order = 90)]
    public int? FaSiteType
    {
      get { return this._FaSiteType; }
      set
      {
        // Published as a cast to FASiteTypes, with null sent as 2. Retrieve stores the remote enum
        // back as its integer value.
        if (this._FaSiteType != value)
        {
          this.SendPropertyChanging();
          this._FaSiteType = value;
          this.SendPropertyChanged("FaSiteType");
        }
      }
    }

    [Column(Storage = "_NumberOfGateways")]
    [DataMember(Order = 91)]
    public int? NumberOfGateways
    {
      get { return this._NumberOfGateways; }
      set
      {
        // OnCreated sets this to 1, and SynchronizePublish also sends 1 when it is null.
        if (this._NumberOfGateways != value)
        {
          this.SendPropertyChanging();
          this._NumberOfGateways = value;
          this.SendPropertyChanged("NumberOfGateways");
        }
      }
    }
    [DataMember(Order = 92)]
    [Column(Storage = "_SiteSchemaVersion")]
    public string SiteSchemaVersion
    {
      get { return this._SiteSchemaVersion; }
      set
      {
        // OnCreated sets this to the program's latest update version. Publish sends that latest
        // version when it is empty. Retrieve overwrites it with the logger's value whether or not
        // property data is synchronized.
        if (this._SiteSchemaVersion != value)
        {
          this.SendPropertyChanging();
          this._SiteSchemaVersion = value;
          this.SendPropertyChanged("SiteSchemaVersion");
        }
      }
    }
    [DataMember(Order = 93)]
    [Column(Storage = "_DSTEnabled")]
    public bool? DSTEnabled
    {
      get { return this._DSTEnabled; }
      set
      {
        // ConvertToRdlTime and ConvertToRdlTimeOffset remove the daylight delta when this is false
        // or null, and leave it when it is true. Publish sends null as false.
        if (this._DSTEnabled != value)
        {
          this.SendPropertyChanging();
          this._DSTEnabled = value;
          this.SendPropertyChanged("DSTEnabled");
        }
      }
    }
    [DataMember(Order = 94)]
    [Column(Storage = "_FieldsChanged")]
    public string FieldsChanged
    {
      get { return this._FieldsChanged; }
      set
      {
        // Copied to the logger on publish. Retrieve copies the logger's value back on every call,
        // regardless of its flags.
        if (this._FieldsChanged != value)
        {
          this.SendPropertyChanging();
          this._FieldsChanged = value;
          this.SendPropertyChanged("FieldsChanged");
        }
      }
    }
    [DataMember(Order = 95)]
    [Column(Storage = "_DataLoggerSerialNumber")]
    public string DataLoggerSerialNumber
    {
      get { return this._DataLoggerSerialNumber; }
      set
      {
        if (this._DataLoggerSerialNumber != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerSerialNumber = value;
          this.SendPropertyChanged("DataLoggerSerialNumber");
        }
      }
    }
    [DataMember(Order = 96)]
    [Column(Storage = "_DataLoggerModel")]
    public string DataLoggerModel
    {
      get { return this._DataLoggerModel; }
      set
      {
        if (this._DataLoggerModel != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerModel = value;
          this.SendPropertyChanged("DataLoggerModel");
        }
      }
    }

    /// <summary>
    /// Indicates whether the property's data logger is reached through the hosted connection service.
    /// </summary>
    [DataMember(Order = 97)]
    [Column(Storage = "_RdlConnectionMethod")]
    public bool? IsTapWatchComSite
    {
      // The field is named _RdlConnectionMethod but the column is IsTapWatchComSite, since no Name
      // is given. Retrieve sets it to true whenever a device is passed in, and OnCreated starts it
      // at false.
      get { return this._RdlConnectionMethod; }
      set
      {
        if (this._RdlConnectionMethod != value)
        {
          this.SendPropertyChanging();
          this._RdlConnectionMethod = value;
          this.SendPropertyChanged("IsTapWatchComSite");
        }
      }
    }

    /// <summary>
    /// Gets or sets how often devices on this property are expected to be reporting data.
    /// The default value is 24 hours.
    /// </summary>
    [DataMember(Order = 98)]
    [Column(Storage = "_ReadsPeriod")]
    public int? ReadsPeriod
    {
      get { return this._ReadsPeriod; }
      set
      {
        // The 24-hour default in the summary applies only when a null value is published. The
        // field itself starts null because OnCreated does not set it.
        if (this._ReadsPeriod != value)
        {
          this.SendPropertyChanging();
          this._ReadsPeriod = value;
          this.SendPropertyChanged("ReadsPeriod");
        }
      }
    }

    /// <summary>
    /// The Property's DataLogger secure mode
    /// </summary>
    [DataMember(Order = 99)]
    [Column(Storage = "_DataLoggerSecureMode")]
    public int? DataLoggerSecureMode
    {
      get { return this._DataLoggerSecureMode; }
      set
      {
        // Retrieve stores the logger's SecureMode here as an int. Publish copies local fields to
        // the logger only when that mode is null or Default.
        if (this._DataLoggerSecureMode != value)
        {
          this.SendPropertyChanging();
          this._DataLoggerSecureMode = value;
          this.SendPropertyChanged("DataLoggerSecureMode");
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of the most recent check-in for this property.
    /// </summary>
    [DataMember(Order = 100)]
    [Column(Storage = "_CheckinLatest")]
    public DateTime? CheckinLatest
    {
      get { return this._CheckinLatest; }
      set
      {
        if (this._CheckinLatest != value)
        {
          this.SendPropertyChanging();
          this._CheckinLatest = value;
          this.SendPropertyChanged("CheckinLatest");
        }
      }
    }


    /// <summary>
    /// The number of check-ins recorded for this property.
    /// </summary>
    [DataMember(Order = 101)]
    [Column(Storage = "_CheckinCount")]
    public int? CheckinCount
    {
      get { return this._CheckinCount; }
      set
      {
        if (this._CheckinCount != value)
        {
          this.SendPropertyChanging();
          this._CheckinCount = value;
          this.SendPropertyChanged("CheckinCount");
        }
      }
    }

    /// <summary>
    /// The total check-in count of device on this property.
    /// </summary>
    [DataMember(Order = 102)]
    [Column(Storage = "_TotalDeviceCheckinCount")]
    public int? TotalDeviceCheckinCount
    {
      get { return this._TotalDeviceCheckinCount; }
      set
      {
        if (this._TotalDeviceCheckinCount != value)
        {
          this.SendPropertyChanging();
          this._TotalDeviceCheckinCount = value;
          this.SendPropertyChanged("TotalDeviceCheckinCount");
        }
      }
    }

    [Association(Name = "Property_Building", Storage = "_Buildings", ThisKey = "ID", OtherKey = "PropertyID")]
    [DataMember(Order = 103, EmitDefaultValue = false)]
    public EntitySet<Building> Buildings
    {
      get
      {
        // During serialization, a collection never loaded or assigned is reported as null.
        // EmitDefaultValue = false then omits it from the output, so serializing does not lazily
        // query the database. The same check guards each association getter below.
        if (serializing && !this._Buildings.HasLoadedOrAssignedValues) return null;
        return this._Buildings;
      }
      // Assign fills the existing EntitySet instead of replacing it, so the attach and detach
      // handlers wired in Initialize stay attached.
      set { this._Buildings.Assign(value); }
    }

    [DataMember(Order = 104, EmitDefaultValue = false)]
    [Association(Name = "Property_Transmitter", Storage = "_Transmitters", ThisKey = "ID", OtherKey = "PropertyID")]
    public EntitySet<Transmitter> Transmitters
    {
      get
      {
        if (serializing && !this._Transmitters.HasLoadedOrAssignedValues) return null;
        return this._Transmitters;
      }
      set { this._Transmitters.Assign(value); }
    }

    [DataMember(Order = 105, EmitDefaultValue = false)]
    [Association(Name = "Property_Repeater", Storage = "_Repeaters", ThisKey = "ID", OtherKey = "PropertyID")]
    public EntitySet<Repeater> Repeaters
    {
      get
      {
        if (serializing && !this._Repeaters.HasLoadedOrAssignedValues) return null;
        return this._Repeaters;
      }
      set { this._Repeaters.Assign(value); }
    }

    [DataMember(Order = 106, EmitDefaultValue = false)]
    [Association(Name = "Property_DataLoggerCommunication", Storage = "_DataLoggerCommunications", ThisKey = "ID", OtherKey = "PropertyID")]
    public EntitySet<DataLoggerCommunication> DataLoggerCommunications
    {
      get
      {
        if (serializing && !this._DataLoggerCommunications.HasLoadedOrAssignedValues) return null;
        return this._DataLoggerCommunications;
      }
      set { this._DataLoggerCommunications.Assign(value); }
    }

    [DataMember(Order = 107, EmitDefaultValue = false)]
    [Association(Name = "Property_PropertyAppointment", Storage = "_PropertyAppointment", ThisKey = "ID", OtherKey = "PropertyID", IsUnique = true, IsForeignKey = false)]
    public PropertyAppointment PropertyAppointment
    {
      get
      {
        // Uses the singular HasLoadedOrAssignedValue of EntityRef, the counterpart of the
        // collection check above.
        if (serializing && !this._PropertyAppointment.HasLoadedOrAssignedValue) return null;
        return this._PropertyAppointment.Entity;
      }
      set
      {
        PropertyAppointment previousValue = this._PropertyAppointment.Entity;
        // Proceeds when the reference changes, or when nothing has been loaded or assigned yet.
        // The first assignment, even of the same null value, therefore still runs and marks the
        // reference as assigned.
        if (((object)previousValue != (object)value) || (this._PropertyAppointment.HasLoadedOrAssignedValue == false))
        {
          this.SendPropertyChanging();
          // The old appointment is detached before the new one is attached. This field is cleared
          // before the old side's Property is reset and set before the new side's is assigned, so
          // each side sees this side's new state when its setter runs.
          if (previousValue != null)
          {
            this._PropertyAppointment.Entity = null;
            previousValue.Property = null;
          }
          this._PropertyAppointment.Entity = value;
          if (value != null)
          {
            value.Property = this;
          }
          this.SendPropertyChanged("PropertyAppointment");
        }
      }
    }

    [Association(Name = "Property_DataLoggerMessage", Storage = "_DataLoggerMessages", ThisKey = "ID", OtherKey = "PropertyID")]
    [DataMember(Order = 108, EmitDefaultValue = false)]
    public EntitySet<DataLoggerMessage> DataLoggerMessages
    {
      get
      {
        if (serializing && !this._DataLoggerMessages.HasLoadedOrAssignedValues) return null;
        return this._DataLoggerMessages;
      }
      set { this._DataLoggerMessages.Assign(value); }
    }

    [DataMember(Order = 109, EmitDefaultValue = false)]
    [Association(Name = "Property_ServiceNote", Storage = "_ServiceNotes", ThisKey = "ID", OtherKey = "PropertyID")]
    public EntitySet<ServiceNote> ServiceNotes
    {
      get
      {
        if (serializing && !this._ServiceNotes.HasLoadedOrAssignedValues) return null;
        return this._ServiceNotes;
      }
      set { this._ServiceNotes.Assign(value); }
    }

    [Association(Name = "Property_PropertyGroup", Storage = "_PropertyGroups", ThisKey = "ID", OtherKey = "PropertyID")]
    [DataMember(Order = 110, EmitDefaultValue = false)]
    public EntitySet<PropertyGroup> PropertyGroups
    {
      get
      {
        if (serializing && !this._PropertyGroups.HasLoadedOrAssignedValues) return null;
        return this._PropertyGroups;
      }
      set { this._PropertyGroups.Assign(value); }
    }

    [DataMember(Order = 111, EmitDefaultValue = false)]
    [Association(Name = "Property_AppointmentEvent", Storage = "_AppointmentEvents", ThisKey = "ID", OtherKey = "PropertyID")]
    public EntitySet<AppointmentEvent> AppointmentEvents
    {
      get
      {
        if (serializing && !this._AppointmentEvents.HasLoadedOrAssignedValues) return null;
        return this._AppointmentEvents;
      }
      set { this._AppointmentEvents.Assign(value); }
    }

    #endregion

    #region Events

    /// <summary>
    /// Fires before property data is changed with default values.
    /// </summary>
    public event PropertyChangingEventHandler PropertyChanging;

    /// <summary>
    /// Fires after property data is changed with default values.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Fires broadcast of a property changing event.
    /// </summary>
    protected virtual void SendPropertyChanging()
    {
      // One shared args object with an empty name serves every changing notification. LINQ to
      // SQL's tracker needs only the sender, not the property name.
      if ((this.PropertyChanging != null))
        this.PropertyChanging(this, emptyChangingEventArgs);
    }

    /// <summary>
    /// Fires broadcast of a property changed event.
    /// </summary>
    /// <param name="propertyName">The name of the property changed.</param>
    protected virtual void SendPropertyChanged(String propertyName)
    {
      // A new args object carries the specific property name, so bound listeners can tell which
      // value changed.
      if ((this.PropertyChanged != null))
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    #region Populated by event handlers.

    /// <summary>
    /// Fires when a property is connected to a building.
    /// </summary>
    /// <param name="entity">The building that was linked to this property.</param>
    private void attach_Buildings(Building entity)
    {
      // EntitySet calls this handler when an item is added to Buildings. Notifying first marks
      // this Property as changing before the child's back reference is pointed at it, and each
      // attach and detach pair below follows the same order.
      this.SendPropertyChanging();
      entity.Property = this;
    }

    /// <summary>
    /// Fires when a property is disconnected from a building.
    /// </summary>
    /// <param name="entity">The building that was unlinked from this property.</param>
    private void detach_Buildings(Building entity)
    {
      // Called when an item leaves Buildings. The child's back reference is cleared to keep both
      // ends of the association consistent.
      this.SendPropertyChanging();
      entity.Property = null;
    }

    /// <summary>
    /// Fires when a property is connected to a transmitter.
    /// </summary>
    /// <param name="entity">The transmitter that was linked to this property.</param>
    private void attach_Transmitters(Transmitter entity)
    {
      this.SendPropertyChanging();
      entity.Property = this;
    }

    /// <summary>
    /// Fires when a property is disconnected from a transmitter.
    /// </summary>
    /// <param name="entity">The transmitter that was unlinked from this property.</param>
    private void detach_Transmitters(Transmitter entity)
    {
      this.SendPropertyChanging();
      entity.Property = null;
    }

    /// <summary>
    /// Fires when a property is connected to a repeater.
    /// </summary>
    /// <param name="entity">The repeater that was linked to this property.</param>
    private void attach_Repeaters(Repeater entity)
    {
      this.SendPropertyChanging();
      entity.Property = this;
    }

    /// <summary>
    /// Fires when a property is disconnected from a repeater.
    /// </summary>
    /// <param name="entity">The repeater that was unlinked from this property.</param>
    private void detach_Repeaters(Repeater entity)
    {
      this.SendPropertyChanging();
      entity.Property = null;
    }

    /// <summary>
    /// Fires when a property is connected to a data logger communication table.
    /// </summary>
    /// <param name="entity">The data logger communication table that was linked to this property.</param>
    private void attach_DataLoggerCommunications(DataLoggerCommunication entity)
    {
      this.SendPropertyChanging();
      entity.Property = this;
    }

    /// <summary>
    /// Fires when a property is disconnected from a data logger communication table.
    /// </summary>
    /// <param name="entity">The data logger communication table that was unlinked from this property.</param>
    private void detach_DataLoggerCommunications(DataLoggerCommunication entity)
    {
      this.SendPropertyChanging();
      entity.Property = null;
    }

    /// <summary>
    /// Fires when a property is connected to a data logger message.
    /// </summary>
    /// <param name="entity">The data logger message that was linked to this property.</param>
    private void attach_DataLoggerMessages(DataLoggerMessage entity)
    {
      this.SendPropertyChanging();
      entity.Property = this;
    }

    /// <summary>
    /// Fires when a property is disconnected from a data logger message.
    /// </summary>
    /// <param name="entity">The data logger message that was unlinked from this property.</param>
    private void detach_DataLoggerMessages(DataLoggerMessage entity)
    {
      this.SendPropertyChanging();
      entity.Property = null;
    }

    /// <summary>
    /// Fires when a property is connected to a service note.
    /// </summary>
    /// <param name="entity">The service note that was linked to this property.</param>
    private void attach_ServiceNotes(ServiceNote entity)
    {
      this.SendPropertyChanging();
      entity.Property = this;
    }

    /// <summary>
    /// Fires when a property is disconnected from a service note.
    /// </summary>
    /// <param name="entity">The service note that was unlinked from this property.</param>
    private void detach_ServiceNotes(ServiceNote entity)
    {
      this.SendPropertyChanging();
      entity.Property = null;
    }

    private void attach_PropertyGroups(PropertyGroup entity)
    {
      this.SendPropertyChanging();
      entity.Property = this;
    }

    private void detach_PropertyGroups(PropertyGroup entity)
    {
      this.SendPropertyChanging();
      entity.Property = null;
    }

    private void attach_AppointmentEvents(AppointmentEvent entity)
    {
      this.SendPropertyChanging();
      entity.Property = this;
    }

    private void detach_AppointmentEvents(AppointmentEvent entity)
    {
      this.SendPropertyChanging();
      entity.Property = null;
    }

    #endregion

    #region Construct other data

    /// <summary>
    /// Sets up the associations and default values.
    /// </summary>
    private void Initialize()
    {
      // Each EntitySet receives its add and remove handlers here. A collection created without
      // them would not update its children's Property references.
      this._Buildings = new EntitySet<Building>(new Action<Building>(this.attach_Buildings), new Action<Building>(this.detach_Buildings));
      this._Transmitters = new EntitySet<Transmitter>(new Action<Transmitter>(this.attach_Transmitters), new Action<Transmitter>(this.detach_Transmitters));
      this._Repeaters = new EntitySet<Repeater>(new Action<Repeater>(this.attach_Repeaters), new Action<Repeater>(this.detach_Repeaters));
      this._DataLoggerCommunications = new EntitySet<DataLoggerCommunication>(new Action<DataLoggerCommunication>(this.attach_DataLoggerCommunications), new Action<DataLoggerCommunication>(this.detach_DataLoggerCommunications));
      // Resetting to default clears any appointment left over when Initialize runs again from
      // OnDeserializing.
      this._PropertyAppointment = default(EntityRef<PropertyAppointment>);
      this._DataLoggerMessages = new EntitySet<DataLoggerMessage>(new Action<DataLoggerMessage>(this.attach_DataLoggerMessages), new Action<DataLoggerMessage>(this.detach_DataLoggerMessages));
      this._ServiceNotes = new EntitySet<ServiceNote>(new Action<ServiceNote>(this.attach_ServiceNotes), new Action<ServiceNote>(this.detach_ServiceNotes));
      this._PropertyGroups = new EntitySet<PropertyGroup>(new Action<PropertyGroup>(this.attach_PropertyGroups), new Action<PropertyGroup>(this.detach_PropertyGroups));
      this._AppointmentEvents = new EntitySet<AppointmentEvent>(new Action<AppointmentEvent>(this.attach_AppointmentEvents), new Action<AppointmentEvent>(this.detach_AppointmentEvents));
      // OnCreated runs on every Initialize, including during deserialization. There its generated
      // ID and defaults are then overwritten by whatever members the stream supplies.
      OnCreated();
    }

    [OnDeserializing]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void OnDeserializing(StreamingContext context)
    {
      // DataContractSerializer builds the object without running the constructor. This rebuilds
      // the association sets before members are read, so the collection setters have a set to
      // Assign into.
      this.Initialize();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [OnSerializing]
    public void OnSerializing(StreamingContext context)
    {
      // Turns on the null-for-unloaded behavior of the association getters for the duration of
      // serialization.
      this.serializing = true;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [OnSerialized]
    public void OnSerialized(StreamingContext context)
    {
      // Restores normal getters, so later code sees the real, lazily loading collections again.
      this.serializing = false;
    }

    /// <summary>
    /// Fires when a new property has been added.
    /// </summary>
    private void OnCreated()
    {
      // These setters raise change events, but a newly constructed object has no subscribers yet,
      // so nothing is notified.
      this.ID = Guid.NewGuid();
      this.Created = DateTime.UtcNow;
      // Copies the same instant, so a new record starts with Created and Modified equal.
      this.Modified = this.Created;
      this.SerialNumberType = "Enhanced";
      this.PeriodsToSync = Settings.Default.PeriodsToSyncDefault;
      // The configured retention TimeSpan is converted to whole days, using the rounding described
      // at LogDataRetentionDays.
      this.LogDataRetentionDays = Convert.ToInt32(Settings.Default.LogDataRetentionPeriod.TotalDays);
      this.PurgeDataAfterSync = true;
      // Stores the local zone's standard name. RdlTimeZoneInfo later has to resolve this string as
      // a system time zone ID.
      this.DataLoggerTimeZone = TimeZone.CurrentTimeZone.StandardName;
      this.SupervisionWindow = Settings.Default.SupervisionWindowDefault;
      this.NumberOfGateways = 1;
      this.IsTapWatchComSite = false;
      // New properties are stamped with the newest schema version known to this program.
      this.SiteSchemaVersion = Update.LatestVersionInProgram.ToString();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Deletes the selected property.
    /// </summary>
    /// <param name="id">The property to delete from the table.</param>
    /// <param name="connectionSettings">The connection settings.</param>
    public static void Delete(Guid id, ConnectionSettings connectionSettings)
    {
      // Returns without opening a connection when id.IsEmpty() is true.
      if (id.IsEmpty())
        return;

      // Each call opens its own data context from the given settings. The using block disposes it
      // whether or not the delete succeeds.
      using (TapWatchDataContext db = new CacheDB(connectionSettings).GetDataContext())
      {
        // When no row has this ID, nothing is deleted and DeletedPropertyCode keeps its previous
        // value.
        Property property = (from p in db.Properties where p.ID.Equals(id) select p).FirstOrDefault();

        if (property != null)
        {
          // Set before SubmitChanges runs, so the code is recorded even if the submit later
          // throws.
          DeletedPropertyCode = property.Code;
          // Log data is purged through Update before the entity rows are queued for deletion.
          Update.PurgeLogData(db, property, Update.PurgeType.All);
          // Transmitters, meters, units, buildings and finally the property are queued, then sent
          // together by one SubmitChanges. Meters and Units are reached through Buildings, so
          // enumerating them here loads them through this context.
          db.Transmitters.DeleteAllOnSubmit(property.Transmitters);
          db.Meters.DeleteAllOnSubmit(property.Meters);
          db.Units.DeleteAllOnSubmit(property.Units);
          db.Buildings.DeleteAllOnSubmit(property.Buildings);
          db.Properties.DeleteOnSubmit(property);
          db.SubmitChanges();
        }

        db.Connection.Close();
      }
    }

    /// <summary>
    /// The code of the property most recently removed by Delete.
    /// </summary>
    public static string DeletedPropertyCode { get; set; }

    /// <summary>
    /// Pushes a local property and its changed children to the logger tables. The steps are:
    /// register the property record, copy its fields, load both ID sets, queue remote deletions,
    /// add or update each child type, and commit. Afterwards the local LastPublished and Modified
    /// are stamped with the commit time. Returns true on success. Any exception is reported through
    /// syncStatus and returns false.
    /// </summary>
    public static bool SynchronizePublish(Zenvatec.TapWatch.LoggerWare.PgDatabase.TapWatchProperty rdlProperty, TapWatchDataContext localDataContext, Property localProperty, SyncStatus syncStatus)
    {
      try
      {
        RaiseSyncStatus(syncStatus, "Publishing property " + localProperty.Name);
        // A missing record, or one with an empty ID, is created with the local ID and queued as an
        // add. Any other record is queued as an update.
        if ((rdlProperty == null) || (rdlProperty.ID == Guid.Empty))
        {
          rdlProperty = new TapWatchProperty { ID = localProperty.ID };
          PgTables.TapWatchProperties.Add(rdlProperty);
        }
        else
        {
          PgTables.TapWatchProperties.Update(rdlProperty);
        }

        // Called with the CheckinState table and PurgeType.All before anything is copied or
        // committed.
        Update.PurgeData(localDataContext, Update.LogTable.CheckinState, localProperty, Update.PurgeType.All);
        // Property fields are copied only when the logger record is new, has no secure mode, or is
        // already Default. Records in any other mode keep their own values.
        if (rdlProperty.SecureMode == null || rdlProperty.SecureMode == TapWatchProperty.SecureModes.Default)
        {
          // An empty local schema version is replaced by the program's latest, so the logger
          // always receives a value.
          rdlProperty.SiteSchemaVersion = !string.IsNullOrEmpty(localProperty.SiteSchemaVersion) ? localProperty.SiteSchemaVersion : Update.LatestVersionInProgram.ToString();
          rdlProperty.FieldsChanged = localProperty.FieldsChanged;
          rdlProperty.Code = localProperty.Code;
          // Null local values are sent as fixed fallbacks: 1 gateway, a reads period of 24,
          // daylight saving off, and site type 2.
          rdlProperty.GatewaysInstalled = localProperty.NumberOfGateways ?? 1;
          rdlProperty.ReadsPeriod = localProperty.ReadsPeriod ?? 24;
          rdlProperty.DaylightSavingsEnabled = localProperty.DSTEnabled ?? false;
          rdlProperty.FASiteType = (TapWatchProperty.FASiteTypes)(localProperty.FaSiteType ?? 2);
          rdlProperty.TxIdType = (TapWatchProperty.TxIdTypes)Utility.FixTxIdFormat(localProperty.SerialNumberType);
          rdlProperty.City = localProperty.City;
          rdlProperty.ContactEmail = localProperty.ContactEmail;
          rdlProperty.ContactName = localProperty.ContactName;
          rdlProperty.ContactPhone = localProperty.ContactPhone;
          rdlProperty.Country = localProperty.Country;
          // SecureMode is forced to Default, so later publishes keep passing the check above.
          rdlProperty.SecureMode = TapWatchProperty.SecureModes.Default;
          // An empty local time zone is sent as the machine's standard-time name, the same value
          // OnCreated would have given.
          rdlProperty.TimeZone = string.IsNullOrEmpty(localProperty.DataLoggerTimeZone)
                                   ? TimeZone.CurrentTimeZone.StandardName
                                   : localProperty.DataLoggerTimeZone;
          rdlProperty.Name = localProperty.Name;
          rdlProperty.NetworkKey = localProperty.NetworkKey.Value;
          rdlProperty.PropertyManagementCompany = localProperty.PropertyManagementCompany;
          rdlProperty.PropertyManagementContact = localProperty.PropertyManagementContact;
          rdlProperty.PropertyManagementEmail = localProperty.PropertyManagementEmail;
          rdlProperty.PropertyManagementFax = localProperty.PropertyManagementFax;
          rdlProperty.PropertyManagementPhone = localProperty.PropertyManagementPhone;
          rdlProperty.State = localProperty.State;
          rdlProperty.StreetAddress = localProperty.StreetAddress;
          rdlProperty.SupervisionWindow = localProperty.SupervisionWindow;
          rdlProperty.ZipCode = localProperty.ZipCode;
        }

        // Called after the property fields are copied and before any delete or add decision. The
        // checks below read the ID lists this fills.
        LoadIds(localDataContext, localProperty, syncStatus);

        // Remote deletions run before the add-or-update loops. Transmitter and repeater checks
        // remove mismatched IDs from RdlIds, and the loops then treat those items as new and add
        // them again.
        CheckForDelete(localProperty, EntityType.Building, PgTables.Buildings.DeleteById);
        CheckForDelete(localProperty, EntityType.Unit, PgTables.Units.DeleteById);
        CheckForDelete(localProperty, EntityType.Meter, PgTables.Meters.DeleteById);
        CheckForTransmitterDelete(localProperty, PgTables.Transmitters.DeleteById, PgTables.Meters.DeleteById);
        CheckForRepeaterDelete(localProperty, PgTables.Repeaters.DeleteById);
        CheckForDelete(localProperty, EntityType.ServiceNote, PgTables.ServiceNotes.DeleteById);

        var ctr = 0;
        foreach (Building localBuilding in localProperty.Buildings)
        {
          Zenvatec.TapWatch.LoggerWare.PgDatabase.Building rdlBuilding;
          // An ID absent from the logger means add. An ID present means update only if the child
          // changed after the last publish. Otherwise the child is skipped. The same three-way
          // choice repeats for each child type below.
          if (!localProperty.RdlIds[EntityType.Building].Contains(localBuilding.ID))
          {
            rdlBuilding = new Zenvatec.TapWatch.LoggerWare.PgDatabase.Building();
            PgTables.Buildings.Add(rdlBuilding);
          }
          else if (localBuilding.Modified > localProperty.LastPublished)
          {
            // A fresh remote object is created and registered for update. Building.Synchronize
            // then fills it from the local building, including the values that identify the row.
            rdlBuilding = new Zenvatec.TapWatch.LoggerWare.PgDatabase.Building();
            PgTables.Buildings.Update(rdlBuilding);
          }
          else
            continue;

          // The counter counts only buildings actually sent, starting at 1, so the message numbers
          // match items processed, not items seen.
          RaiseSyncStatus(syncStatus, "Processing Building " + ++ctr);
          Building.Synchronize(rdlBuilding, localBuilding);
        }

        ctr = 0;
        // Units come from the Units property, which flattens each building's units. Only units
        // reachable through this property's buildings are visited.
        foreach (Unit localUnit in localProperty.Units)
        {
          Zenvatec.TapWatch.LoggerWare.PgDatabase.Unit rdlUnit;
          if (!localProperty.RdlIds[EntityType.Unit].Contains(localUnit.ID))
          {
            rdlUnit = new Zenvatec.TapWatch.LoggerWare.PgDatabase.Unit();
            PgTables.Units.Add(rdlUnit);
          }
          else if (localUnit.Modified > localProperty.LastPublished)
          {
            rdlUnit = new Zenvatec.TapWatch.LoggerWare.PgDatabase.Unit();
            PgTables.Units.Update(rdlUnit);
          }
          else
            continue;

          RaiseSyncStatus(syncStatus, "Processing Unit " + ++ctr);
          Unit.Synchronize(rdlUnit, localUnit);
        }

        ctr = 0;
        foreach (Repeater localRepeater in localProperty.Repeaters)
        {
          Zenvatec.TapWatch.LoggerWare.PgDatabase.Repeater rdlRepeater;
          if (!localProperty.RdlIds[EntityType.Repeater].Contains(localRepeater.ID))
          {
            rdlRepeater = new Zenvatec.TapWatch.LoggerWare.PgDatabase.Repeater();
            PgTables.Repeaters.Add(rdlRepeater);
          }
          else if (localRepeater.Modified > localProperty.LastPublished)
          {
            rdlRepeater = new Zenvatec.TapWatch.LoggerWare.PgDatabase.Repeater();
            PgTables.Repeaters.Update(rdlRepeater);
          }
          else
            continue;

          RaiseSyncStatus(syncStatus, "Processing Repeater " + ++ctr);
          Repeater.Synchronize(rdlRepeater, localRepeater);
        }

        ctr = 0;
        foreach (Meter localMeter in localProperty.Meters)
        {
          Zenvatec.TapWatch.LoggerWare.PgDatabase.Meter rdlMeter;
          if (!localProperty.RdlIds[EntityType.Meter].Contains(localMeter.ID))
          {
            rdlMeter = new Zenvatec.TapWatch.LoggerWare.PgDatabase.Meter();
            PgTables.Meters.Add(rdlMeter);
          }
          else if (localMeter.Modified > localProperty.LastPublished)
          {
            rdlMeter = new Zenvatec.TapWatch.LoggerWare.PgDatabase.Meter();
            PgTables.Meters.Update(rdlMeter);
          }
          else
            continue;

          // Meters and transmitters report progress only on every tenth item sent. For example, 25
          // sent meters produce messages at 10 and 20, and fewer than 10 produce none.
          if ((++ctr % 10) == 0)
            RaiseSyncStatus(syncStatus, "Processing Meter " + ctr);
          Meter.Synchronize(rdlMeter, localMeter);
        }

        ctr = 0;
        foreach (Transmitter localTransmitter in localProperty.Transmitters)
        {
          Zenvatec.TapWatch.LoggerWare.PgDatabase.Transmitter rdlTransmitter;
          if (!localProperty.RdlIds[EntityType.Transmitter].Contains(localTransmitter.ID))
          {
            rdlTransmitter = new Zenvatec.TapWatch.LoggerWare.PgDatabase.Transmitter();
            PgTables.Transmitters.Add(rdlTransmitter);
          }
          else if (localTransmitter.Modified > localProperty.LastPublished)
          {
            rdlTransmitter = new Zenvatec.TapWatch.LoggerWare.PgDatabase.Transmitter();
            PgTables.Transmitters.Update(rdlTransmitter);
          }
          else
            continue;

          if ((++ctr % 10) == 0)
            RaiseSyncStatus(syncStatus, "Processing Transmitter " + ctr);
          Transmitter.Synchronize(rdlTransmitter, localTransmitter);
        }

        ctr = 0;
        foreach (ServiceNote localServiceNote in localProperty.ServiceNotes)
        {
          Zenvatec.TapWatch.LoggerWare.PgDatabase.ServiceNote rdlServiceNote;
          if (!localProperty.RdlIds[EntityType.ServiceNote].Contains(localServiceNote.ID))
          {
            rdlServiceNote = new Zenvatec.TapWatch.LoggerWare.PgDatabase.ServiceNote();
            PgTables.ServiceNotes.Add(rdlServiceNote);
          }
          else if (localServiceNote.Modified > localProperty.LastPublished)
          {
            rdlServiceNote = new Zenvatec.TapWatch.LoggerWare.PgDatabase.ServiceNote();
            PgTables.ServiceNotes.Update(rdlServiceNote);
          }
          else
            continue;

          RaiseSyncStatus(syncStatus, "Processing Service Note " + ++ctr);
          ServiceNote.Synchronize(rdlServiceNote, localServiceNote);
        }

        RaiseSyncStatus(syncStatus, "Committing changes to DataLogger. Please wait...");
        // counter and prevRow are captured by the commit callback below and persist across its
        // calls.
        int counter = 0;
        string prevRow = string.Empty;
        // Captured once, so the remote Modified and the local LastPublished and Modified all
        // receive the same instant.
        var now = DateTime.UtcNow;
        PgTables.TapWatchProperties.UpdateModifiedById(now, rdlProperty.ID);
        // The callback receives action, ID name, ID value, row, count and affected. Only action
        // and row feed the progress message.
        PgTables.CommitPropertyChanges((action, idname, idvalue, row, count, affected) =>
        {
          // Rows are grouped by their runtime type name. A null row counts as the empty name.
          var name = row != null ? row.GetType().Name : string.Empty;
          // The per-type counter restarts whenever the row type changes, so messages read like
          // Building 10, then Meter 10, Meter 20.
          if (name != prevRow)
          {
            prevRow = name;
            counter = 0;
          }
          if (((++counter) % 10) == 0)
            RaiseSyncStatus(syncStatus, "Sending data to DataLogger, " + 
                                        (action.HasValue ? action.ToString() : string.Empty) + 
                                        " " + name + 
                                        " " + counter);
        });
        // The property is looked up again in localDataContext so the timestamps land on the
        // instance that context tracks. If none is found, the logger commit has already happened
        // but nothing is saved locally.
        var property = localDataContext.Properties.Where(p => p.ID == localProperty.ID).FirstOrDefault();
        if (property != null)
        {
          property.LastPublished = property.Modified = now;
          localDataContext.SubmitChanges();
        }
        RaiseSyncStatus(syncStatus, "DataLogger changes committed.");
      }
      catch (System.Exception ex)
      {
        // Reports the exception through the status callback. The logger commit is not undone here.
        RaiseSyncStatusError(syncStatus, ex);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Keys for RdlIds and LocalIds. Both dictionaries are created with all six keys, so indexing
    /// them by any member is valid.
    /// </summary>
    enum EntityType
    {
      Building, 
      Unit, 
      Meter, 
      Transmitter, 
      Repeater, 
      ServiceNote
    }

    /// <summary>
    /// Deletes from the logger every ID it holds that the local property does not. For example,
    /// remote {A, B, C} and local {A, C} delete B only. IDs that exist only locally are left for
    /// the add loops.
    /// </summary>
    private static void CheckForDelete(Property localProperty, EntityType entityType, Action<Guid> delete)
    {
      foreach (Guid id in localProperty.RdlIds[entityType])
      {
        if (localProperty.LocalIds[entityType].Contains(id))
          continue;

        delete(id);
      }
    }

    private static void CheckForTransmitterDelete(Property localProperty, Action<Guid> delete, Action<Guid> deleteMeter)
    {
      // For each remote transmitter: if the local side has no such ID, the remote one is deleted.
      // If both exist but their integer serial numbers differ, the remote one and its meter are
      // deleted and removed from RdlIds, so the publish loops add them again as new.
      foreach (var rdlItem in localProperty.RdlTransmitterSerialNumbers)
      {
        if (localProperty.LocalTransmitterSerialNumbers.ContainsKey(rdlItem.Key))
        {
          // Compares parsed integers. A local serial "1234" against remote 1235 differs. A
          // non-numeric local serial was stored as 0 by LoadIds, so it differs from any non-zero
          // remote serial.
          if (localProperty.LocalTransmitterSerialNumbers[rdlItem.Key] != localProperty.RdlTransmitterSerialNumbers[rdlItem.Key])
          {
            delete(rdlItem.Key);
            localProperty.RdlIds[EntityType.Transmitter].Remove(rdlItem.Key);
            // The linked meter is taken from the local transmitter with this ID. FirstOrDefault
            // yields the default Guid when no transmitter matches, and that case is skipped by the
            // IsEmpty check.
            var meterId = localProperty.Transmitters
                                       .Where(t => t.ID == rdlItem.Key)
                                       .Select(t => t.MeterID)
                                       .FirstOrDefault();
            if (!meterId.IsEmpty())
            {
              deleteMeter(meterId);
              // Removing the meter's ID as well makes the meter loop add it back as new alongside
              // its transmitter.
              localProperty.RdlIds[EntityType.Meter].Remove(meterId);
            }
          }
        }
        else
          delete(rdlItem.Key);
      }
    }

    private static void CheckForRepeaterDelete(Property localProperty, Action<Guid> delete)
    {
      // Same serial-number rule as for transmitters, except repeaters have no linked meter to
      // remove.
      foreach (KeyValuePair<Guid, Int32> rdlItem in localProperty.RdlRepeaterSerialNumbers)
      {
        if (localProperty.LocalRepeaterSerialNumbers.ContainsKey(rdlItem.Key))
        {
          if (localProperty.LocalRepeaterSerialNumbers[rdlItem.Key] != localProperty.RdlRepeaterSerialNumbers[rdlItem.Key])
          {
            delete(rdlItem.Key);
            localProperty.RdlIds[EntityType.Repeater].Remove(rdlItem.Key);
          }
        }
        else
          delete(rdlItem.Key);
      }
    }

    private static void RaiseSyncStatus(SyncStatus syncStatus, string message)
    {
      // A null callback disables progress reporting without error, so callers may pass null.
      if (syncStatus != null)
        syncStatus(new SyncStatusChangedEventArgs(message));
    }

    public static void FormatDataLoggerIPAddress(Property property, string ipAddress)
    {
      // Null or empty input leaves the octets untouched.
      if (string.IsNullOrEmpty(ipAddress))
        return;

      IPAddress address;
      // Text that does not parse is ignored silently, and the current octets stay as they were.
      if (IPAddress.TryParse(ipAddress, out address))
        FormatDataLoggerIPAddress(property, address);
    }

    public static void FormatDataLoggerIPAddress(Property property, IPAddress ipAddress)
    {
      if (ipAddress == null)
        return;

      try
      {
        var bytes = ipAddress.GetAddressBytes();
        property.DataLoggerIPAddressOctet1 = bytes[0];
        property.DataLoggerIPAddressOctet2 = bytes[1];
        property.DataLoggerIPAddressOctet3 = bytes[2];
        property.DataLoggerIPAddressOctet4 = bytes[3];
      }
      catch
      {

      }
    }

    /// <summary>
    /// Retrieves the specified logger's property data into the local database and reports progress through the status callback.
    /// </summary>
    /// <param name="localDataContext">The local database to store these changes to.</param>
    /// <param name="localProperty">The property object to merge with.</param>
    /// <param name="rdlProperty">The LoggerWare property object.</param>
    /// <param name="rdlSystemInfo">The logger's system information.</param>
    /// <param name="rdlGateways">The logger's gateways.</param>
    /// <param name="syncPropertyData">When true, configuration data of the property and its devices is synchronized.</param>
    /// <param name="syncSiteSummaryOnly">When true, only the property's own data is synchronized.</param>
    /// <param name="syncReads">When true, exceptions and reads are retrieved.</param>
    /// <param name="syncStatus">Receives the progress messages.</param>
    /// <param name="periodsToSync">The number of periods of reads to look at.</param>
    /// <param name="isTapWatchCom">Whether the logger is reached through the hosted service.</param>
    /// <param name="device">The connected device, if any.</param>
    /// <returns>Returns true on success, false when the synchronization failed.</returns>
    public static bool SynchronizeRetrieve(TapWatchDataContext localDataContext, Property localProperty, 
      Zenvatec.TapWatch.LoggerWare.PgDatabase.TapWatchProperty rdlProperty,
      Zenvatec.TapWatch.LoggerWare.PgDatabase.SystemInfo rdlSystemInfo,
      IEnumerable<Zenvatec.TapWatch.LoggerWare.PgDatabase.Gateway> rdlGateways,
      bool syncPropertyData, bool syncSiteSummaryOnly, bool syncReads,
      SyncStatus syncStatus, int? periodsToSync, bool isTapWatchCom, Device device)
    {
      // Copies logger data into the local database. Logger and system info are copied on every
      // call. Property fields are copied when either sync flag is set. The child tables are
      // reconciled only for a full property sync, and reads are fetched when syncReads is true.
      // Returns false, after reporting through syncStatus, when anything throws.
      try
      {
        // A connected device marks the site as reached through the hosted service and records the
        // device's model and serial number.
        if (device != null)
        {
          localProperty.IsTapWatchComSite = true;
          localProperty.DataLoggerModel = device.Model; 
          localProperty.DataLoggerSerialNumber = device.SerialNumber;
        }

        localProperty.DataLoggerSecureMode = (int?)rdlProperty.SecureMode;
        localProperty.DataLoggerBiosRevision = rdlSystemInfo.Platform;
        localProperty.DataLoggerOperatingSystem = rdlSystemInfo.OperatingSystem;
        localProperty.DataLoggerSoftwareVersion = rdlSystemInfo.LoggerWareVersion;
        localProperty.DataLoggerSpecs = rdlSystemInfo.Specs;
        // Reset before appending, so repeated retrieves do not accumulate gateway names.
        localProperty.GatewayModel = string.Empty;
        localProperty.SiteSchemaVersion = rdlProperty.SiteSchemaVersion;
        foreach (Gateway gateway in rdlGateways)
        {
          // Skips gateways with model ID 0 or no model name. Each kept name is followed by a
          // space, so models "A" and "B" give "A B ".
          if (gateway.NetworkModelID != 0 && !string.IsNullOrEmpty(gateway.NetworkModel.Name))
            localProperty.GatewayModel += gateway.NetworkModel.Name + " ";
        }

        localProperty.GatewaySerialNumber = rdlSystemInfo.SerialNumber;
        localProperty.DataLoggerManufactured = Utility.VerifyDateIsUtc(rdlSystemInfo.ManufacturedDate);
        localProperty.FieldsChanged = rdlProperty.FieldsChanged;
        // Neither flag set means only the system info and FieldsChanged above are updated.
        if (syncPropertyData || syncSiteSummaryOnly)
        {
          RaiseSyncStatus(syncStatus, "Retrieving property " + rdlProperty.Name);

          // The local ID is replaced by the logger's ID. Every lookup and Synchronize call below
          // filters or stamps children with this new value.
          localProperty.ID = rdlProperty.ID;
          localProperty.City = rdlProperty.City;
          localProperty.Code = rdlProperty.Code;
          localProperty.FaSiteType = (int)rdlProperty.FASiteType;
          // Stores the enum's integer value as text, for example "3", not a name such as
          // "Enhanced".
          localProperty.SerialNumberType = ((int)rdlProperty.TxIdType).ToString();
          localProperty.NumberOfGateways = rdlProperty.GatewaysInstalled;
          localProperty.ReadsPeriod = rdlProperty.ReadsPeriod;
          localProperty.DSTEnabled = rdlProperty.DaylightSavingsEnabled;
          localProperty.ContactEmail = rdlProperty.ContactEmail;
          localProperty.ContactName = rdlProperty.ContactName;
          localProperty.ContactPhone = rdlProperty.ContactPhone;
          localProperty.Country = rdlProperty.Country;
          localProperty.DataLoggerTimeZone = rdlProperty.TimeZone;
          localProperty.GatewayLocation = rdlProperty.GatewayLocation;
          // The logger's last-modified time becomes both LastPublished and Modified. The next
          // publish therefore resends only children changed locally after this moment.
          localProperty.LastPublished = Utility.VerifyDateIsUtc(rdlProperty.Modified);
          localProperty.Modified = localProperty.LastPublished;
          localProperty.Name = rdlProperty.Name;
          localProperty.NetworkKey = rdlProperty.NetworkKey;
          localProperty.PropertyManagementCompany = rdlProperty.PropertyManagementCompany;
          localProperty.PropertyManagementContact = rdlProperty.PropertyManagementContact;
          localProperty.PropertyManagementEmail = rdlProperty.PropertyManagementEmail;
          localProperty.PropertyManagementFax = rdlProperty.PropertyManagementFax;
          localProperty.PropertyManagementPhone = rdlProperty.PropertyManagementPhone;
          localProperty.State = rdlProperty.State;
          localProperty.StreetAddress = rdlProperty.StreetAddress;
          localProperty.SupervisionWindow = rdlProperty.SupervisionWindow;
          localProperty.ZipCode = rdlProperty.ZipCode;

          // A summary-only sync stops here. Its copied fields are not submitted in this branch and
          // reach the database only through a later SubmitChanges on the same context.
          if (!syncSiteSummaryOnly)
          {
            Update.PurgeData(localDataContext, Update.LogTable.CheckinState, localProperty, Update.PurgeType.All);
            LoadIds(localDataContext, localProperty, syncStatus);
            // Local children of this property whose IDs are absent from the logger tables are
            // queued for deletion. The matching loops below do this for each child type.
            foreach (Guid id in localProperty.LocalIds[EntityType.Building])
            {
              if (localProperty.RdlIds[EntityType.Building].Contains(id)) continue;

              Building building = localDataContext.Buildings.Where(b => b.ID == id && b.PropertyID == localProperty.ID).FirstOrDefault();
              if (building != null)
                localDataContext.Buildings.DeleteOnSubmit(building);
            }
            foreach (Guid id in localProperty.LocalIds[EntityType.Unit])
            {
              if (localProperty.RdlIds[EntityType.Unit].Contains(id)) continue;

              Unit unit = localDataContext.Units.Where(u => u.ID == id && u.PropertyID == localProperty.ID).FirstOrDefault();
              if (unit != null)
                localDataContext.Units.DeleteOnSubmit(unit);
            }
            foreach (Guid id in localProperty.LocalIds[EntityType.Meter])
            {
              if (localProperty.RdlIds[EntityType.Meter].Contains(id)) continue;

              Meter meter = localDataContext.Meters.Where(m => m.ID == id && m.PropertyID == localProperty.ID).FirstOrDefault();
              if (meter != null)
                localDataContext.Meters.DeleteOnSubmit(meter);
            }
            foreach (Guid id in localProperty.LocalIds[EntityType.Transmitter])
            {
              if (localProperty.RdlIds[EntityType.Transmitter].Contains(id)) continue;

              // A transmitter's periodic states are queued for deletion before the transmitter
              // itself.
              var states = localDataContext.TransmitterPeriodicStates.Where(t => t.TransmitterID == id && t.PropertyID == localProperty.ID);
              if (states.Count() > 0)
                localDataContext.TransmitterPeriodicStates.DeleteAllOnSubmit(states);

              Transmitter transmitter = localDataContext.Transmitters.Where(t => t.ID == id && t.PropertyID == localProperty.ID).FirstOrDefault();
              if (transmitter != null)
                localDataContext.Transmitters.DeleteOnSubmit(transmitter);
            }
            foreach (Guid id in localProperty.LocalIds[EntityType.Repeater])
            {
              if (localProperty.RdlIds[EntityType.Repeater].Contains(id)) continue;
              
              Repeater repeater = localDataContext.Repeaters.Where(r => r.ID == id && r.PropertyID == localProperty.ID).FirstOrDefault();
              if (repeater != null)
                localDataContext.Repeaters.DeleteOnSubmit(repeater);
            }
            foreach (Guid id in localProperty.LocalIds[EntityType.ServiceNote])
            {
              if (localProperty.RdlIds[EntityType.ServiceNote].Contains(id)) continue;

              ServiceNote serviceNote = localDataContext.ServiceNotes.Where(s => s.ID == id && s.PropertyID == localProperty.ID).FirstOrDefault();
              if (serviceNote != null)
                localDataContext.ServiceNotes.DeleteOnSubmit(serviceNote);
            }

            // Each logger building is matched first by ID within this property, then by ID alone,
            // which picks up a record attached to another property. Otherwise a new one is
            // inserted. Synchronize then copies the values and assigns this property's ID.
            foreach (var rdlBuilding in rdlProperty.Buildings)
            {
              RaiseSyncStatus(syncStatus, "Retrieving building " + rdlBuilding.Name);

              var building = localDataContext.Buildings.Where(b => (b.ID == rdlBuilding.ID) && (b.PropertyID == localProperty.ID)).FirstOrDefault();
              if (building == null)
                building = localDataContext.Buildings.Where(b => b.ID == rdlBuilding.ID).FirstOrDefault();
              if (building == null)
              {
                building = new Building();
                localDataContext.Buildings.InsertOnSubmit(building);
              }

              building.Synchronize(rdlBuilding, localProperty.ID);
            }

            // Units and meters are read from the whole PgTables row sets, while buildings,
            // repeaters, transmitters and service notes come from rdlProperty's collections.
            foreach (var rdlUnit in PgTables.Units.Rows)
            {
              RaiseSyncStatus(syncStatus, "Retrieving unit " + rdlUnit.Name);

              var unit = localDataContext.Units.Where(u => (u.ID == rdlUnit.ID) && (u.PropertyID == localProperty.ID)).FirstOrDefault();
              if (unit == null)
                unit = localDataContext.Units.Where(u => u.ID == rdlUnit.ID).FirstOrDefault();
              if (unit == null)
              {
                unit = new Unit();
                localDataContext.Units.InsertOnSubmit(unit);
              }

              unit.Synchronize(rdlUnit, localProperty.ID);
            }

            foreach (var rdlRepeater in rdlProperty.Repeaters)
            {
              RaiseSyncStatus(syncStatus, "Retrieving repeater " + rdlRepeater.SerialNumber);

              var repeater = localDataContext.Repeaters.Where(r => (r.ID == rdlRepeater.ID) && (r.PropertyID == localProperty.ID)).FirstOrDefault();
              if (repeater == null)
                repeater = localDataContext.Repeaters.Where(r => r.ID == rdlRepeater.ID).FirstOrDefault();
              if (repeater == null)
              {
                repeater = new Repeater();
                localDataContext.Repeaters.InsertOnSubmit(repeater);
              }

              repeater.Synchronize(rdlRepeater, localProperty.ID);
            }

            int counter = 0;
            foreach (var rdlMeter in PgTables.Meters.Rows)
            {
              // Progress every tenth meter. It shows the serial number when one is present and the
              // counter otherwise.
              if ((++counter % 10) == 0)
                RaiseSyncStatus(syncStatus, "Retrieving meter " + (!string.IsNullOrEmpty(rdlMeter.SerialNumber) ? rdlMeter.SerialNumber : counter.ToString()));

              var meter = localDataContext.Meters.Where(m => (m.ID == rdlMeter.ID) && (m.PropertyID == localProperty.ID)).FirstOrDefault();
              if (meter == null)
                meter = localDataContext.Meters.Where(m => m.ID == rdlMeter.ID).FirstOrDefault();
              if (meter == null)
              {
                meter = new Meter();
                localDataContext.Meters.InsertOnSubmit(meter);
              }

              meter.Synchronize(rdlMeter, localProperty.ID);
            }

            counter = 0;
            foreach (var rdlTransmitter in rdlProperty.Transmitters)
            {
              if ((++counter % 10) == 0)
                RaiseSyncStatus(syncStatus, "Retrieving transmitter " + rdlTransmitter.SerialNumber);

              var transmitter = localDataContext.Transmitters.Where(t => (t.ID == rdlTransmitter.ID) && (t.PropertyID == localProperty.ID)).FirstOrDefault();
              if (transmitter == null)
                transmitter = localDataContext.Transmitters.Where(t => t.ID == rdlTransmitter.ID).FirstOrDefault();
              if (transmitter == null)
              {
                transmitter = new Transmitter();
                localDataContext.Transmitters.InsertOnSubmit(transmitter);
              }

              transmitter.Synchronize(rdlTransmitter, localProperty.ID);
            }

            counter = 0;
            RaiseSyncStatus(syncStatus, "Retrieving service notes...");
            foreach (Zenvatec.TapWatch.LoggerWare.PgDatabase.ServiceNote rdlServiceNote in rdlProperty.ServiceNotes)
            {
              if ((++counter % 10) == 0)
                RaiseSyncStatus(syncStatus, "Retrieving service note " + counter);

              var serviceNote = localDataContext.ServiceNotes.Where(s => (s.ID == rdlServiceNote.ID) && (s.PropertyID == localProperty.ID)).FirstOrDefault();
              if (serviceNote == null)
                serviceNote = localDataContext.ServiceNotes.Where(s => s.ID == rdlServiceNote.ID).FirstOrDefault();
              if (serviceNote == null)
              {
                serviceNote = new ServiceNote();
                localDataContext.ServiceNotes.InsertOnSubmit(serviceNote);
              }

              serviceNote.Synchronize(rdlServiceNote, localProperty.ID);
            }

            RaiseSyncStatus(syncStatus, Resources.CommittingChangesText);
            // Stamped before the submit, so it is saved in the same batch as the child changes.
            localProperty.LastSynchronizedOn = DateTime.UtcNow;
            // ContinueOnConflict makes LINQ to SQL attempt every pending change and report all
            // conflicts together at the end. Any resulting exception goes to the catch below.
            localDataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
          }
        }

        if (syncReads)
        {
          RaiseSyncStatus(syncStatus, "Retrieving exception log. Please wait...");
          // A null periodsToSync is passed on as 0.
          int periods = periodsToSync != null ? periodsToSync.Value : 0;
          var latestSequence = 0L;
          // Highest stored message sequence for this property. With no messages the query yields
          // null and the search starts from 0.
          var latest = (from d in localDataContext.DataLoggerMessages where d.PropertyID == localProperty.ID orderby d.SequenceNumber descending select d.SequenceNumber).FirstOrDefault();
          if (latest != null)
            latestSequence = latest.Value;
          int counter2 = 0;
          var rdlExceptions = PgTables.Exceptions.GetNewer(latestSequence, 0);
          foreach (var rdlException in rdlExceptions)
          {
            if ((++counter2 % 10) == 0)
              RaiseSyncStatus(syncStatus, "Retrieving exception " + counter2);

            // Every message returned is inserted as a new row. None is matched against existing
            // local rows.
            var exception = new DataLoggerMessage(); localDataContext.DataLoggerMessages.InsertOnSubmit(exception);
            exception.Synchronize(rdlException, localProperty.ID);
          }

          RaiseSyncStatus(syncStatus, "Retrieving reads. Please wait...");

          // Collects the distinct sequence numbers already stored locally, dropping nulls, as the
          // reference list for spotting missing reads.
          var reads = (from r in localDataContext.TransmitterPeriodicStates
                       where r.PropertyID == localProperty.ID
                       orderby r.SequenceNumber descending
                       select (long?)r.SequenceNumber).Distinct();
          List<long> localSequenceNumberList = new List<long>();
          foreach (var x in reads)
            if (x.HasValue)
              localSequenceNumberList.Add(x.Value);

          int counter3 = 0;
          var lastReads = PgTables.TransmittersPeriodicStates.GetNewerIds(0, periods);
          foreach (var lastRead in lastReads)
          {
            // Counts logger sequence numbers not held locally. For example, remote 101, 102, 103
            // against local 101 gives 2.
            if (!localSequenceNumberList.Contains(lastRead))
              counter3++;
          }

          if (counter3 != 0)
          {
            int counter4 = 0;
            // Only when something is missing does GetMissing run, given the local list and that
            // count.
            var missing = PgTables.TransmittersPeriodicStates.GetMissing(localSequenceNumberList, counter3);
            foreach (var rdlState in missing)
            {
              foreach (var read in rdlState.Reads)
              {
                if (read == null)
                  continue;
    
                // Reads are matched to this property's transmitters by serial number text. Reads
                // with no matching transmitter are skipped and not counted.
                var transmitter = localProperty.Transmitters.FirstOrDefault(t => t.PropertyID == localProperty.ID && t.SerialNumber == read.SerialNumber.ToString());
                if (transmitter == null || string.IsNullOrEmpty(transmitter.SerialNumber))
                {
                  continue;
                }
    
                if ((++counter4 % 10) == 0)
                  RaiseSyncStatus(syncStatus, "Processing read " + counter4);
    
                var localState = new TransmitterPeriodicState();
                // A new local state is filled from the property, logger property, transmitter,
                // logger state and read, then queued for insert.
                TransmitterPeriodicState.Synchronize(localProperty, rdlProperty, transmitter, localState, rdlState, read);
                localDataContext.TransmitterPeriodicStates.InsertOnSubmit(localState);
              }
            }
    
            RaiseSyncStatus(syncStatus, "Processing read " + counter4);
          }

          localProperty.LastSynchronizedOn = DateTime.UtcNow;
          RaiseSyncStatus(syncStatus, Resources.CommittingChangesText);
          // Default SubmitChanges stops at the first conflict. The messages, the reads and any
          // property changes made earlier are sent together.
          localDataContext.SubmitChanges();
        }
      }
      catch (System.Exception ex)
      {
        RaiseSyncStatusError(syncStatus, ex);
        return false;
      }

      return true;
    }

    /// <summary>
    /// This value is a global that you can set anywhere to refer to the last item inserted into the table.
    /// </summary>
    public static Guid? LastID { get; set; }

    /// <summary>
    /// A global holding the last network key used.
    /// </summary>
    public static Guid? LastNetworkID { get; set; }

    #endregion

    #region Derived data

    /// <summary>
    /// Gets or sets a value indicating whether an automatic backup is needed.
    /// </summary>
    public bool NeedAutoBackup { get; set; }

    /// <summary>
    /// Gets the number to dial to reach the data logger's modem.
    /// </summary>
    public string DataLoggerDialNumber
    {
      get
      {
        // Null parts concatenate as empty strings. With prefix "9", area code "555", number
        // "1234567", no suffix and DialAreaCode true, the result is "95551234567". With
        // DialAreaCode false or null, the result is "91234567".
        return this.DataLoggerDialingPrefix +
               (this.DataLoggerDialAreaCode == true ? this.DataLoggerModemNumberAreaCode : string.Empty) +
               this.DataLoggerModemNumber +
               this.DataLoggerDialingSuffix;
      }
    }

    /// <summary>
    /// Gets the data logger's IP address, or null when any octet is missing.
    /// </summary>
    public IPAddress DataLoggerIPAddress
    {
      get
      {
        // A single missing octet makes the whole address null rather than partial.
        if (!this.DataLoggerIPAddressOctet1.HasValue || !this.DataLoggerIPAddressOctet2.HasValue ||
            !this.DataLoggerIPAddressOctet3.HasValue || !this.DataLoggerIPAddressOctet4.HasValue)
          return null;

        // Four bytes produce an IPv4 address. For example, octets 10, 0, 0 and 5 give 10.0.0.5.
        // Each int is cast to a byte, so values are expected to lie between 0 and 255.
        return new IPAddress(new byte[]
        {
          (byte)this.DataLoggerIPAddressOctet1.Value,
          (byte)this.DataLoggerIPAddressOctet2.Value,
          (byte)this.DataLoggerIPAddressOctet3.Value,
          (byte)this.DataLoggerIPAddressOctet4.Value
        });
      }
    }

    /// <summary>
    /// Gets a value indicating if this property is valid - has the minimal requirements to be correct.
    /// </summary>
    public bool IsValid
    {
      get
      {
        // Only Name and Code are checked. Whitespace-only values pass because IsNullOrEmpty does
        // not trim.
        return !string.IsNullOrEmpty(this.Name) &&
               !string.IsNullOrEmpty(this.Code);
      }
    }

    public System.Collections.Generic.IEnumerable<Meter> Meters
    {
      // Not stored. Each enumeration walks Buildings, then Units, then Meters again, loading
      // associations as needed.
      get { return Units.SelectMany(t => t.Meters); }
    }

    /// <summary>
    /// Gets the list of registered repeaters.
    /// </summary>
    public System.Collections.Generic.IEnumerable<Repeater> RegisteredRepeaters
    {
      // Registered means attached to this property's ID and having a non-empty serial number.
      get { return Repeaters.Where(r => (r.PropertyID == this.ID) && !string.IsNullOrEmpty(r.SerialNumber)); }
    }

    /// <summary>
    /// Gets the registered units for ease.
    /// </summary>
    public System.Collections.Generic.IEnumerable<Unit> RegisteredUnits
    {
      // Requires both this property's ID and at least one meter. UnregisteredUnits checks only the
      // meter count.
      get { return Units.Where(unit => unit.PropertyID == this.ID && unit.Meters.Count > 0); }
    }

    /// <summary>
    /// Gets the states for each transmitter reads, if any are loaded.
    /// </summary>
    public IEnumerable<TransmitterPeriodicState> TransmitterReads
    {
      // Flattens every transmitter's periodic states. Enumerating it loads them through the
      // associations.
      get { return Transmitters.SelectMany(t => t.TransmitterPeriodicStates); }
    }

    /// <summary>
    /// Gets the list of units.
    /// </summary>
    public System.Collections.Generic.IEnumerable<Unit> Units
    {
      // Units are reached only through buildings. A unit whose building is not in Buildings does
      // not appear, and neither do its meters.
      get { return this.Buildings.SelectMany(t => t.Units); }
    }

    /// <summary>
    /// Gets the list of un-registered repeaters.
    /// </summary>
    public System.Collections.Generic.IEnumerable<Repeater> UnregisteredRepeaters
    {
      // Unlike RegisteredRepeaters, this does not filter on PropertyID.
      get { return Repeaters.Where(r => string.IsNullOrEmpty(r.SerialNumber)); }
    }

    /// <summary>
    /// Gets the list of any unit that has no mapped meters.
    /// </summary>
    public System.Collections.Generic.IEnumerable<Unit> UnregisteredUnits
    {
      get { return Units.Where(u => u.Meters.Count == 0); }
    }

    /// <summary>
    /// Gets the check-in state list of this property.
    /// </summary>
    public IEnumerable<CheckinState> CheckinStates
    {
      get
      {
        // Union removes duplicates using the default equality of CheckinState while combining
        // repeater and transmitter check-ins.
        var repeaterCheckins = this.Repeaters.SelectMany(t => t.CheckinStates);
        var transmitterCheckins = this.Transmitters.SelectMany(t => t.CheckinStates);
        return repeaterCheckins.Union(transmitterCheckins);

      }
    }

    #endregion
    /// <summary>
    /// Cached time zone and its adjustment rules, filled on the first read of RdlTimeZoneInfo and
    /// then reused.
    /// </summary>
    private TimeZoneInfo RdlTimeZoneInfoField;
    private TimeZoneInfo.AdjustmentRule[] RdlTimeZoneRules;

    public TimeZoneInfo RdlTimeZoneInfo
    {
      get
      {
        // After the first successful read, the cached zone is returned even if DataLoggerTimeZone
        // has changed since. The getter does not return null, because it falls back to
        // TimeZoneInfo.Local.
        if (RdlTimeZoneInfoField != null) return RdlTimeZoneInfoField;
        try
        {
          // Lookup errors such as an unknown ID are swallowed. An empty name skips the lookup, and
          // the rules call on the still-null field then throws into the same catch.
          if(!string.IsNullOrEmpty(this.DataLoggerTimeZone)) RdlTimeZoneInfoField = TimeZoneInfo.FindSystemTimeZoneById(this.DataLoggerTimeZone);
          RdlTimeZoneRules = this.RdlTimeZoneInfoField.GetAdjustmentRules();
        }
        catch { }
        // Any failure above ends here, with the machine's local zone and its rules.
        if (RdlTimeZoneInfoField == null)
        {
          RdlTimeZoneInfoField = TimeZoneInfo.Local;
          RdlTimeZoneRules = RdlTimeZoneInfoField.GetAdjustmentRules();
        }
        return RdlTimeZoneInfoField;
      }
    }
    /// <summary>
    /// Converts a time to the logger's local clock. When the zone is in daylight time but
    /// DSTEnabled is false or null, the zone's daylight delta is removed again, giving standard
    /// time the whole year.
    /// </summary>
    public static DateTime ConvertToRdlTime(Property property, DateTime? dateTime)
    {
      var utcTime = dateTime.VerifyDateIsUtc();
      var time = property.RdlTimeZoneInfo != null ? TimeZoneInfo.ConvertTime(utcTime, property.RdlTimeZoneInfo) : utcTime.ToLocalTime();
      // The negated nullable test is true for false and for null, and false only for true.
      if (property.RdlTimeZoneInfo != null &&
          property.RdlTimeZoneInfo.IsDaylightSavingTime(time) &&
          !property.DSTEnabled != false)
      {
        var rules = property.RdlTimeZoneRules;
        foreach (var rule in rules)
        {
          // Only the first adjustment rule whose date range contains the converted time is
          // applied. For example, with a one-hour delta, 14:00 becomes 13:00.
          if (time < rule.DateStart || time > rule.DateEnd) continue;
          time = time.Subtract(rule.DaylightDelta);
          break;
        }
      }
      return time;
    }
    public static DateTimeOffset ConvertToRdlTimeOffset(Property property, DateTime? dateTime)
    {
      // The same conversion, kept as a DateTimeOffset.
      DateTimeOffset utcTime = dateTime.VerifyDateIsUtc();
      DateTimeOffset time = property.RdlTimeZoneInfo != null ? TimeZoneInfo.ConvertTime(utcTime, property.RdlTimeZoneInfo) : utcTime.ToLocalTime();
      if (property.RdlTimeZoneInfo.IsDaylightSavingTime(time) &&
          !property.DSTEnabled != false)
      {
        var rules = property.RdlTimeZoneRules;
        foreach (var rule in rules)
        {
          if ((time < rule.DateStart) || (time > rule.DateEnd)) continue;
          // ToOffset keeps the instant and changes the clock. For example, 14:00 at -04:00 with a
          // one-hour delta becomes 13:00 at -05:00.
          time = time.ToOffset(time.Offset - rule.DaylightDelta);
          break;
        }
      }
      return time;
    }

    /// <summary>
    /// Gets how long devices on this property may stay silent before they are reported.
    /// </summary>
    public TimeSpan DeviceSupervisionWindow
    {
      get
      {
        // The window is read as whole hours. For example, 36 gives a TimeSpan of 1.12:00:00, and
        // null uses the configured default.
        var window = SupervisionWindow.HasValue ? SupervisionWindow.Value : Settings.Default.SupervisionWindowDefault;
        return new TimeSpan(window, 0, 0);
      }
    }

    /// <summary>
    /// Shared by all instances, since change tracking ignores the property name.
    /// </summary>
    static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    DateTime? _Created = new DateTime?();
    DateTime? _Modified = new DateTime?();

    /// <summary>
    /// Filled by LoadIds, mapping entity ID to integer serial number. The serial checks compare
    /// local values against logger values per ID.
    /// </summary>
    readonly Dictionary<Guid, int> RdlTransmitterSerialNumbers = new Dictionary<Guid, int>();
    readonly Dictionary<Guid, int> LocalTransmitterSerialNumbers = new Dictionary<Guid, int>();
    readonly Dictionary<Guid, int> RdlRepeaterSerialNumbers = new Dictionary<Guid, int>();
    readonly Dictionary<Guid, int> LocalRepeaterSerialNumbers = new Dictionary<Guid, int>();

    /// <summary>
    /// Logger-side IDs per entity type. The lists cover the logger tables as returned by PgTables,
    /// not filtered by property.
    /// </summary>
    readonly Dictionary<EntityType, List<Guid>> RdlIds =
      new Dictionary<EntityType, List<Guid>>
      {
        {EntityType.Building, new List<Guid>()},
        {EntityType.Meter, new List<Guid>()},
        {EntityType.Repeater, new List<Guid>()},
        {EntityType.ServiceNote, new List<Guid>()},
        {EntityType.Transmitter, new List<Guid>()},
        {EntityType.Unit, new List<Guid>()},
      };

    /// <summary>
    /// Local-side IDs per entity type, each filtered to this property's ID.
    /// </summary>
    readonly Dictionary<EntityType, List<Guid>> LocalIds =
      new Dictionary<EntityType, List<Guid>>
      {
        {EntityType.Building, new List<Guid>()},
        {EntityType.Meter, new List<Guid>()},
        {EntityType.Repeater, new List<Guid>()},
        {EntityType.ServiceNote, new List<Guid>()},
        {EntityType.Transmitter, new List<Guid>()},
        {EntityType.Unit, new List<Guid>()},
      };

    /// <summary>
    /// Empties each list in place and keeps all six keys, so later indexing by EntityType still
    /// finds them.
    /// </summary>
    static void ClearIds(Dictionary<EntityType, List<Guid>> ids)
    {
      foreach (KeyValuePair<EntityType, List<Guid>> kvp in ids)
        kvp.Value.Clear();
    }

    /// <summary>
    /// Loads the IDs and serial numbers of the entities held by the data logger and by the local database.
    /// </summary>
    /// <param name="localDataContext">The local database.</param>
    /// <param name="localProperty">The property whose IDs are loaded.</param>
    /// <param name="syncStatus">Receives the progress messages.</param>
    static void LoadIds(TapWatchDataContext localDataContext, Property localProperty, SyncStatus syncStatus)
    {
      // Clearing first lets LoadIds run again on the same instance. Dictionary.Add would otherwise
      // throw on IDs left over from an earlier call.
      localProperty.RdlTransmitterSerialNumbers.Clear();
      localProperty.LocalTransmitterSerialNumbers.Clear();
      localProperty.RdlRepeaterSerialNumbers.Clear();
      localProperty.LocalRepeaterSerialNumbers.Clear();

      ClearIds(localProperty.RdlIds);
      ClearIds(localProperty.LocalIds);

      RaiseSyncStatus(syncStatus, "Retrieving building IDs. Please wait...");
      // The logger IDs are the whole Buildings ID set. The local ones are limited to this
      // property.
      localProperty.RdlIds[EntityType.Building].AddRange(PgTables.Buildings.Ids.ToList());
      localProperty.LocalIds[EntityType.Building].AddRange((from b in localDataContext.Buildings
                                                            where b.PropertyID == localProperty.ID
                                                            select b.ID).ToList());

      RaiseSyncStatus(syncStatus, "Retrieving unit IDs. Please wait...");
      localProperty.RdlIds[EntityType.Unit].AddRange(PgTables.Units.Ids.ToList());
      localProperty.LocalIds[EntityType.Unit].AddRange((from u in localDataContext.Units
                                                        where u.PropertyID == localProperty.ID
                                                        select u.ID).ToList());

      RaiseSyncStatus(syncStatus, "Retrieving meter IDs. Please wait...");
      localProperty.RdlIds[EntityType.Meter].AddRange(PgTables.Meters.Ids.ToList());
      localProperty.LocalIds[EntityType.Meter].AddRange((from m in localDataContext.Meters
                                                         where m.PropertyID == localProperty.ID
                                                         select m.ID).ToList());

      RaiseSyncStatus(syncStatus, "Retrieving repeater IDs. Please wait...");
      // Repeater serial numbers are added by ID. A duplicate ID among the rows makes Add throw,
      // which the calling sync method reports as a failure.
      var rdlRptrSNs = PgTables.Repeaters.Rows.Select(r => new { r.SerialNumber, r.ID }).ToList();
      foreach (var z in rdlRptrSNs)
        localProperty.RdlRepeaterSerialNumbers.Add(z.ID, z.SerialNumber);

      var localRptrs = localDataContext.Repeaters
                                       .Where(r => r.PropertyID == localProperty.ID)
                                       .Select(r => new { r.SerialNumber, r.ID })
                                       .ToList();
      foreach (var z in localRptrs)
      {
        var v = 0;
        // A local serial that is not an integer, such as "R12", is stored as 0.
        if (!int.TryParse(z.SerialNumber, out v))
          v = 0;
        localProperty.LocalRepeaterSerialNumbers.Add(z.ID, v);
      }

      localProperty.RdlIds[EntityType.Repeater].AddRange(PgTables.Repeaters.Ids.ToList());
      localProperty.LocalIds[EntityType.Repeater].AddRange((from r in localDataContext.Repeaters
                                                            where r.PropertyID == localProperty.ID
                                                            select r.ID).ToList());
      RaiseSyncStatus(syncStatus, "Retrieving transmitter IDs. Please wait...");
      // Same pairing for transmitters. The serial-number maps are filled before the transmitter ID
      // lists, but the delete checks use both only after LoadIds returns.
      var rdlTxSNs = PgTables.Transmitters.Rows.Select(t => new { t.SerialNumber, t.ID }).ToList();
      foreach (var z in rdlTxSNs)
        localProperty.RdlTransmitterSerialNumbers.Add(z.ID, z.SerialNumber);

      var localTxs = localDataContext.Transmitters
                                     .Where(t => t.PropertyID == localProperty.ID)
                                     .Select(t => new { t.SerialNumber, t.ID })
                                     .ToList();
      foreach (var z in localTxs)
      {
        var v = 0;
        if (!int.TryParse(z.SerialNumber, out v))
          v = 0;
        localProperty.LocalTransmitterSerialNumbers.Add(z.ID, v);
      }

      localProperty.RdlIds[EntityType.Transmitter].AddRange(PgTables.Transmitters.Ids.ToList());
      localProperty.LocalIds[EntityType.Transmitter].AddRange((from t in localDataContext.Transmitters
                                                               where t.PropertyID == localProperty.ID
                                                               select t.ID).ToList());

      RaiseSyncStatus(syncStatus, "Retrieving service note IDs. Please wait...");
      // Service notes have no serial-number map, only the two ID lists.
      localProperty.RdlIds[EntityType.ServiceNote].AddRange(PgTables.ServiceNotes.Ids.ToList());
      localProperty.LocalIds[EntityType.ServiceNote].AddRange((from s in localDataContext.ServiceNotes
                                                               where s.PropertyID == localProperty.ID
                                                               select s.ID).ToList());
    }

    static void RaiseSyncStatusError(SyncStatus syncStatus, System.Exception ex)
    {
      // Reports "Sync failed." with a failure result, the exception, and cancel plus message-box
      // actions shown for 2.0 seconds. A null callback makes the failure silent here.
      if(syncStatus !=null)
        syncStatus(new SyncStatusChangedEventArgs("Sync failed.", Result.Failure, ex, ActionToTake.Cancel | ActionToTake.ShowMessageBox){ DisplayMessageDuration = 2.0 });
    }
  }
}
