/*
 * Maps one row of a gateway check-in table for LINQ to SQL and DataContract serialization, holding
 * the gateway's identifiers, intervals, counters, status flags and descriptive text. Each column
 * is a private field behind a property whose setter compares the new value and, only when it
 * differs, raises PropertyChanging with shared empty args, stores it and raises PropertyChanged
 * with the property name. No member links to another entity: GatewayID is a plain nullable key
 * with no association, so it can be changed at any time. Initialize is empty, yet the constructor
 * and the deserializing hook both call it.
 */
namespace Zenvatec.TapWatch.Databases.DataEntities {
   using System;
   using System.Data.Linq.Mapping;
   using System.Data;
   using System.Linq.Expressions;
   using System.ComponentModel;
   using System.Runtime.CompilerServices;
   using System.Runtime.Serialization;
   
   
   /// <summary>
   /// With no Name given, LINQ to SQL maps this class to a table named after the class; no column
   /// sets UpdateCheck, so on update every column takes the default UpdateCheck.Always and is
   /// compared with its originally read value.
   /// </summary>
   [global::System.Data.Linq.Mapping.TableAttribute()]
   [DataContractAttribute()]
   public class GatewayCheckinState : INotifyPropertyChanging, INotifyPropertyChanged {
      
      /// <summary>
      /// Primary key; Guid.Empty until assigned, so two new, unsaved rows share the same key value.
      /// </summary>
      private System.Guid _ID;

      /// <summary>
      /// Nullable so a row can exist with no gateway value; in the setter, null against a Guid
      /// counts as a change, while null against null does not.
      /// </summary>
      private System.Nullable<System.Guid> _GatewayID;
      
      private System.Nullable<System.DateTime> _Created;
      
      private System.Nullable<System.DateTime> _Modified;
      
      /// <summary>
      /// Interval columns are nullable longs stored as BigInt; the code attaches no unit or range
      /// to them, and null means the column is empty, not zero.
      /// </summary>
      private System.Nullable<long> _CheckInRfInterval;
      
      private System.Nullable<long> _CheckInSerialInterval;

      /// <summary>
      /// Each flag is a three-state Nullable&lt;bool&gt; stored as Bit: true, false, or null when
      /// the column has no value; replacing false with null counts as a change and raises both
      /// events.
      /// </summary>
      private System.Nullable<bool> _IsJammed;

      private System.Nullable<bool> _IsLinkFailed;

      private System.Nullable<bool> _IsReset;

      private System.Nullable<bool> _IsSupervisionMessage;

      private System.Nullable<bool> _IsTampered;

      /// <summary>
      /// LastCheckIn stays null until a caller stores a value; nothing in this class stamps it,
      /// Created or Modified automatically.
      /// </summary>
      private System.Nullable<System.DateTime> _LastCheckIn;

      private System.Nullable<long> _LinkSupervisionTimeout;

      /// <summary>
      /// The text fields map to NChar(100), a fixed-length SQL Server type, so stored values come
      /// back padded with trailing spaces to 100 characters; the class itself neither trims nor
      /// limits their length.
      /// </summary>
      private string _Location;

      private System.Nullable<long> _MessageCount;

      private string _Name;

      private System.Nullable<long> _NetworkID;

      private System.Nullable<bool> _NoAcks;

      private System.Nullable<bool> _NoRfSupervision;

      private System.Nullable<bool> _NoSerialSupervision;

      private string _Notes;

      private string _OutputFormat;

      private string _ScreeningMarketIds;

      /// <summary>
      /// Besides ID, the only non-nullable column; it reads 0 when never set, and its
      /// ColumnAttribute gives no DbType.
      /// </summary>
      private uint _GatewayUID;

    // A static variable that we can use to reuse lots of EventArgs that never change.
    private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);
    
    #pragma warning disable 0067
    /// <summary>
    /// Both events are raised only through SendPropertyChanging and SendPropertyChanged below.
    /// </summary>
    public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
    
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    #pragma warning restore 0067

    #region Constructors

    /// <summary>
    /// Constructors do not run when DataContractSerializer creates an instance, which is why
    /// OnDeserializing calls Initialize as well.
    /// </summary>
    public GatewayCheckinState() {
        Initialize();
    }

    #endregion
    
    /// <summary>
    /// The DbType text is what DataContext.CreateDatabase uses for the column definition; NOT NULL
    /// matches the non-nullable Guid.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
    [DataMemberAttribute(Order = 1)]
    public System.Guid ID
    {
      get
      {
        return this._ID;
      }
      set
      {
        // Equal values return without raising either event, so assigning the same key twice leaves
        // the entity unchanged for the tracker.
        if ((this._ID != value))
        {
          this.SendPropertyChanging();
          this._ID = value;
          this.SendPropertyChanged("ID");
        }
      }
    }

        /// <summary>
        /// No AssociationAttribute uses this key, so unlike a foreign key backed by an EntityRef,
        /// its setter has no guard and never throws.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GatewayID", DbType="UniqueIdentifier")]
    [DataMemberAttribute(Order = 2)]
    public System.Nullable<System.Guid> GatewayID
    {
      get
      {
        return this._GatewayID;
      }
      set
      {
        // Lifted != on Nullable<Guid>: going from null to null fires nothing, while going from
        // null to a value, or from a value back to null, fires both events.
        if ((this._GatewayID != value))
        {
          this.SendPropertyChanging();
          this._GatewayID = value;
          this.SendPropertyChanged("GatewayID");
        }
      }
    }

    /// <summary>
    /// Created and Modified are plain settable columns; callers fill them, as no code here records
    /// times.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Created", DbType="DateTime")]
    [DataMemberAttribute(Order = 3)]
    public System.Nullable<System.DateTime> Created
    {
      get
      {
        return this._Created;
      }
      set
      {
        if ((this._Created != value))
        {
          this.SendPropertyChanging();
          this._Created = value;
          this.SendPropertyChanged("Created");
        }
      }
    }
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Modified", DbType="DateTime")]
    [DataMemberAttribute(Order = 4)]
    public System.Nullable<System.DateTime> Modified
    {
      get
      {
        return this._Modified;
      }
      set
      {
        if ((this._Modified != value))
        {
          this.SendPropertyChanging();
          this._Modified = value;
          this.SendPropertyChanged("Modified");
        }
      }
    }
    
    /// <summary>
    /// DataMember Order numbers run from 1 to 24 in field order and fix the sequence of elements in
    /// serialized output; inserting a number in the middle shifts every member after it.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CheckInRfInterval", DbType="BigInt")]
    [DataMemberAttribute(Order = 5)]
    public System.Nullable<long> CheckInRfInterval
    {
      get
      {
        return this._CheckInRfInterval;
      }
      set
      {
        if ((this._CheckInRfInterval != value))
        {
          this.SendPropertyChanging();
          this._CheckInRfInterval = value;
          this.SendPropertyChanged("CheckInRfInterval");
        }
      }
    }
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CheckInSerialInterval", DbType="BigInt")]
    [DataMemberAttribute(Order = 6)]
    public System.Nullable<long> CheckInSerialInterval
    {
      get
      {
        return this._CheckInSerialInterval;
      }
      set
      {
        if ((this._CheckInSerialInterval != value))
        {
          this.SendPropertyChanging();
          this._CheckInSerialInterval = value;
          this.SendPropertyChanged("CheckInSerialInterval");
        }
      }
    }

    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsJammed", DbType="Bit")]
    [DataMemberAttribute(Order = 7)]
    public System.Nullable<bool> IsJammed
    {
      get
      {
        return this._IsJammed;
      }
      set
      {
        if ((this._IsJammed != value))
        {
          this.SendPropertyChanging();
          this._IsJammed = value;
          this.SendPropertyChanged("IsJammed");
        }
      }
    }

    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsLinkFailed", DbType="Bit")]
    [DataMemberAttribute(Order = 8)]
    public System.Nullable<bool> IsLinkFailed
    {
      get
      {
        return this._IsLinkFailed;
      }
      set
      {
        if ((this._IsLinkFailed != value))
        {
          this.SendPropertyChanging();
          this._IsLinkFailed = value;
          this.SendPropertyChanged("IsLinkFailed");
        }
      }
    }

    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsReset", DbType="Bit")]
    [DataMemberAttribute(Order = 9)]
    public System.Nullable<bool> IsReset
    {
      get
      {
        return this._IsReset;
      }
      set
      {
        if ((this._IsReset != value))
        {
          this.SendPropertyChanging();
          this._IsReset = value;
          this.SendPropertyChanged("IsReset");
        }
      }
    }

    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsSupervisionMessage", DbType="Bit")]
    [DataMemberAttribute(Order = 10)]
    public System.Nullable<bool> IsSupervisionMessage
    {
      get
      {
        return this._IsSupervisionMessage;
      }
      set
      {
        if ((this._IsSupervisionMessage != value))
        {
          this.SendPropertyChanging();
          this._IsSupervisionMessage = value;
          this.SendPropertyChanged("IsSupervisionMessage");
        }
      }
    }

    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsTampered", DbType="Bit")]
    [DataMemberAttribute(Order = 11)]
    public System.Nullable<bool> IsTampered
    {
      get
      {
        return this._IsTampered;
      }
      set
      {
        if ((this._IsTampered != value))
        {
          this.SendPropertyChanging();
          this._IsTampered = value;
          this.SendPropertyChanged("IsTampered");
        }
      }
    }

    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastCheckIn", DbType="DateTime")]
    [DataMemberAttribute(Order = 12)]
    public System.Nullable<System.DateTime> LastCheckIn
    {
      get
      {
        return this._LastCheckIn;
      }
      set
      {
        if ((this._LastCheckIn != value))
        {
          this.SendPropertyChanging();
          this._LastCheckIn = value;
          this.SendPropertyChanged("LastCheckIn");
        }
      }
    }

    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LinkSupervisionTimeout", DbType="BigInt")]
    [DataMemberAttribute(Order = 13)]
    public System.Nullable<long> LinkSupervisionTimeout
    {
      get
      {
        return this._LinkSupervisionTimeout;
      }
      set
      {
        if ((this._LinkSupervisionTimeout != value))
        {
          this.SendPropertyChanging();
          this._LinkSupervisionTimeout = value;
          this.SendPropertyChanged("LinkSupervisionTimeout");
        }
      }
    }

    /// <summary>
    /// Location, Name, Notes, OutputFormat and ScreeningMarketIds share the NChar(100) mapping;
    /// string != compares ordinally, so a padded value read from the database differs from the same
    /// text without trailing spaces, and setting it raises both events.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Location", DbType="NChar(100)")]
    [DataMemberAttribute(Order = 14)]
    public string Location
    {
      get
      {
        return this._Location;
      }
      set
      {
        if ((this._Location != value))
        {
          this.SendPropertyChanging();
          this._Location = value;
          this.SendPropertyChanged("Location");
        }
      }
    }

    /// <summary>
    /// MessageCount is stored, not computed: the class has no increment method, so callers set the
    /// new total.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageCount", DbType="BigInt")]
    [DataMemberAttribute(Order = 15)]
    public System.Nullable<long> MessageCount
    {
      get
      {
        return this._MessageCount;
      }
      set
      {
        if ((this._MessageCount != value))
        {
          this.SendPropertyChanging();
          this._MessageCount = value;
          this.SendPropertyChanged("MessageCount");
        }
      }
    }

    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NChar(100)")]
    [DataMemberAttribute(Order = 16)]
    public string Name
    {
      get
      {
        return this._Name;
      }
      set
      {
        if ((this._Name != value))
        {
          this.SendPropertyChanging();
          this._Name = value;
          this.SendPropertyChanged("Name");
        }
      }
    }

    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NetworkID", DbType="BigInt")]
    [DataMemberAttribute(Order = 17)]
    public System.Nullable<long> NetworkID
    {
      get
      {
        return this._NetworkID;
      }
      set
      {
        if ((this._NetworkID != value))
        {
          this.SendPropertyChanging();
          this._NetworkID = value;
          this.SendPropertyChanged("NetworkID");
        }
      }
    }

    /// <summary>
    /// NoAcks, NoRfSupervision and NoSerialSupervision are stored as given; no member reads them to
    /// adjust the interval or timeout columns.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NoAcks", DbType="Bit")]
    [DataMemberAttribute(Order = 18)]
    public System.Nullable<bool> NoAcks
    {
      get
      {
        return this._NoAcks;
      }
      set
      {
        if ((this._NoAcks != value))
        {
          this.SendPropertyChanging();
          this._NoAcks = value;
          this.SendPropertyChanged("NoAcks");
        }
      }
    }

    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NoRfSupervision", DbType="Bit")]
    [DataMemberAttribute(Order = 19)]
    public System.Nullable<bool> NoRfSupervision
    {
      get
      {
        return this._NoRfSupervision;
      }
      set
      {
        if ((this._NoRfSupervision != value))
        {
          this.SendPropertyChanging();
          this._NoRfSupervision = value;
          this.SendPropertyChanged("NoRfSupervision");
        }
      }
    }

    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NoSerialSupervision", DbType="Bit")]
    [DataMemberAttribute(Order = 20)]
    public System.Nullable<bool> NoSerialSupervision
    {
      get
      {
        return this._NoSerialSupervision;
      }
      set
      {
        if ((this._NoSerialSupervision != value))
        {
          this.SendPropertyChanging();
          this._NoSerialSupervision = value;
          this.SendPropertyChanged("NoSerialSupervision");
        }
      }
    }

    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Notes", DbType="NChar(100)")]
    [DataMemberAttribute(Order = 21)]
    public string Notes
    {
      get
      {
        return this._Notes;
      }
      set
      {
        if ((this._Notes != value))
        {
          this.SendPropertyChanging();
          this._Notes = value;
          this.SendPropertyChanged("Notes");
        }
      }
    }

    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OutputFormat", DbType="NChar(100)")]
    [DataMemberAttribute(Order = 22)]
    public string OutputFormat
    {
      get
      {
        return this._OutputFormat;
      }
      set
      {
        if ((this._OutputFormat != value))
        {
          this.SendPropertyChanging();
          this._OutputFormat = value;
          this.SendPropertyChanged("OutputFormat");
        }
      }
    }

    /// <summary>
    /// ScreeningMarketIds is held as one NChar(100) string; the class neither splits nor parses it.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ScreeningMarketIds", DbType="NChar(100)")]
    [DataMemberAttribute(Order = 23)]
    public string ScreeningMarketIds
    {
      get
      {
        return this._ScreeningMarketIds;
      }
      set
      {
        if ((this._ScreeningMarketIds != value))
        {
          this.SendPropertyChanging();
          this._ScreeningMarketIds = value;
          this.SendPropertyChanged("ScreeningMarketIds");
        }
      }
    }

    /// <summary>
    /// Because the field starts at 0, assigning 0 to a new entity matches the != guard and raises
    /// no events, while assigning 5 raises both.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GatewayUID")]
    [DataMemberAttribute(Order = 24)]
    public uint GatewayUID
    {
      get
      {
        return this._GatewayUID;
      }
      set
      {
        if ((this._GatewayUID != value))
        {
          this.SendPropertyChanging();
          this._GatewayUID = value;
          this.SendPropertyChanged("GatewayUID");
        }
      }
    }
    
    /// <summary>
    /// Empty, so the constructor and OnDeserializing do nothing beyond calling it; a default that
    /// must also hold after deserialization belongs here rather than in a field initializer, which
    /// DataContractSerializer skips along with constructors.
    /// </summary>
    private void Initialize() {
    }
    
    /// <summary>
    /// Runs before DataContractSerializer fills the data members, and is hidden from editor
    /// completion by EditorBrowsable(Never).
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [OnDeserializing]
    public void OnDeserializing(StreamingContext context) {
        Initialize();
    }

    /// <summary>
    /// Every setter passes through here with the same static args whose property name is empty;
    /// with no subscribers, the null check means nothing is raised.
    /// </summary>
    protected virtual void SendPropertyChanging() {
        if ((this.PropertyChanging != null)) {
            this.PropertyChanging(this, emptyChangingEventArgs);
        }
    }
    
    /// <summary>
    /// Builds fresh args on each call so the notification carries the exact name given, which in
    /// every setter here matches the property's own name.
    /// </summary>
    protected virtual void SendPropertyChanged(String propertyName) {
        if ((this.PropertyChanged != null)) {
            this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
  }
}
#pragma warning restore 1591
