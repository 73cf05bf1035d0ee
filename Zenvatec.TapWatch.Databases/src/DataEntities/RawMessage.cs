/*
 * Holds one received device message as a LINQ to SQL entity that can also pass through a
 * DataContract serializer. It carries the raw text, a decoded text, a receipt time, device
 * identifiers, and a set of header, routing, status, alarm and radio fields. Apart from the Guid
 * ID and the two strings, every property is a Nullable value type. Each setter raises
 * PropertyChanging before storing a differing value and PropertyChanged with the property name
 * afterwards, so a DataContext can track edits. The class has no associations, so unlike AccessKey
 * it needs no serializing flag, and nothing in it parses RawContents into the other fields.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
    [DataContract]
    [Table(Name = "")]
    public class RawMessage : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Calls Initialize, the same hook that OnDeserializing calls. Unlike AccessKey, no ID is
        /// generated here, so ID holds whatever the caller or the serializer assigns.
        /// </summary>
        public RawMessage()
        {
            Initialize();
        }

        #region Entity Properties
        private Guid _ID;

        /// <summary>
        /// Primary key, declared NOT NULL. Order 1 makes it the first serialized element, and the
        /// remaining members follow in the Order values 2 to 30 declared below.
        /// </summary>
        [DataMember(Order = 1)]
        [Column(Storage = "_ID", DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public Guid ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                // Guid equality is by value, so setting the same key again raises no events and
                // the change tracker sees nothing.
                if (this._ID != value)
                {
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                }
            }
        }

        private Nullable<long> _DeviceUID;

        /// <summary>
        /// BigInt is a 64-bit signed column, matching long. No NOT NULL is declared, so a null
        /// value is written as NULL.
        /// </summary>
        [DataMember(Order = 2)]
        [Column(Storage = "_DeviceUID", DbType = "BigInt")]
        public Nullable<long> DeviceUID
        {
            get
            {
                return this._DeviceUID;
            }
            set
            {
                // Lifted != on long?. Null against null is no change, while null against 0 is a
                // change, so both first assigning a value and clearing it raise both events.
                if (this._DeviceUID != value)
                {
                    this.SendPropertyChanging();
                    this._DeviceUID = value;
                    this.SendPropertyChanged("DeviceUID");
                }
            }
        }

        private Nullable<long> _DeviceSerialNumber;

        /// <summary>
        /// A separate BigInt column from DeviceUID. The class keeps no link between the two, and
        /// either can be null while the other is set.
        /// </summary>
        [DataMember(Order = 3)]
        [Column(Storage = "_DeviceSerialNumber", DbType = "BigInt")]
        public Nullable<long> DeviceSerialNumber
        {
            get
            {
                return this._DeviceSerialNumber;
            }
            set
            {
                if (this._DeviceSerialNumber != value)
                {
                    this.SendPropertyChanging();
                    this._DeviceSerialNumber = value;
                    this.SendPropertyChanged("DeviceSerialNumber");
                }
            }
        }

        private Nullable<DateTime> _Received;

        /// <summary>
        /// Stored as given. Nothing in this class stamps the receipt time, so it stays null until a
        /// caller assigns it.
        /// </summary>
        [DataMember(Order = 4)]
        [Column(Storage = "_Received", DbType = "DateTime")]
        public Nullable<DateTime> Received
        {
            get
            {
                return this._Received;
            }
            set
            {
                if (this._Received != value)
                {
                    this.SendPropertyChanging();
                    this._Received = value;
                    this.SendPropertyChanged("Received");
                }
            }
        }

        private string _RawContents;

        /// <summary>
        /// The property is RawContents but the database column is named Contents, so LINQ to SQL
        /// translates queries on RawContents into the Contents column. NVarChar(4000) declares a
        /// 4000-character column; the setter does not check length.
        /// </summary>
        [DataMember(Order = 5)]
        [Column(Name = "Contents", Storage = "_RawContents", DbType = "NVarChar(4000)")]
        public string RawContents
        {
            get
            {
                return this._RawContents;
            }
            set
            {
                // String != compares contents, so assigning an equal but distinct string instance
                // raises no events.
                if (this._RawContents != value)
                {
                    this.SendPropertyChanging();
                    this._RawContents = value;
                    this.SendPropertyChanged("RawContents");
                }
            }
        }

        private Nullable<bool> _IsReset;

        /// <summary>
        /// Bit maps to bool. The nullable wrapper gives three states, and null stays distinct from
        /// false all the way to the database.
        /// </summary>
        [DataMember(Order = 6)]
        [Column(Storage = "_IsReset", DbType = "Bit")]
        public Nullable<bool> IsReset
        {
            get
            {
                return this._IsReset;
            }
            set
            {
                if (this._IsReset != value)
                {
                    this.SendPropertyChanging();
                    this._IsReset = value;
                    this.SendPropertyChanged("IsReset");
                }
            }
        }

        private Nullable<bool> _IsLowBattery;

        /// <summary>
        /// Like IsReset, a three-state Bit column. Changing it from false to null counts as a
        /// change and raises both events.
        /// </summary>
        [DataMember(Order = 7)]
        [Column(Storage = "_IsLowBattery", DbType = "Bit")]
        public Nullable<bool> IsLowBattery
        {
            get
            {
                return this._IsLowBattery;
            }
            set
            {
                if (this._IsLowBattery != value)
                {
                    this.SendPropertyChanging();
                    this._IsLowBattery = value;
                    this.SendPropertyChanged("IsLowBattery");
                }
            }
        }

        private Nullable<bool> _IsTampered;

        /// <summary>
        /// Another independent Bit flag. Nothing here derives it from Status1 or Status2.
        /// </summary>
        [DataMember(Order = 8)]
        [Column(Storage = "_IsTampered", DbType = "Bit")]
        public Nullable<bool> IsTampered
        {
            get
            {
                return this._IsTampered;
            }
            set
            {
                if (this._IsTampered != value)
                {
                    this.SendPropertyChanging();
                    this._IsTampered = value;
                    this.SendPropertyChanged("IsTampered");
                }
            }
        }

        private Nullable<long> _SubmeteringAccumulatorCount;

        /// <summary>
        /// A 64-bit column. Values up to long.MaxValue fit without conversion.
        /// </summary>
        [DataMember(Order = 9)]
        [Column(Storage = "_SubmeteringAccumulatorCount", DbType = "BigInt")]
        public Nullable<long> SubmeteringAccumulatorCount
        {
            get
            {
                return this._SubmeteringAccumulatorCount;
            }
            set
            {
                if (this._SubmeteringAccumulatorCount != value)
                {
                    this.SendPropertyChanging();
                    this._SubmeteringAccumulatorCount = value;
                    this.SendPropertyChanged("SubmeteringAccumulatorCount");
                }
            }
        }

        private Nullable<bool> _IsAlarmA;

        /// <summary>
        /// IsAlarmA through IsAlarmD and IsAlarmReed are five independent Bit columns. Each is set
        /// on its own; none is computed from another field in this class.
        /// </summary>
        [DataMember(Order = 10)]
        [Column(Storage = "_IsAlarmA", DbType = "Bit")]
        public Nullable<bool> IsAlarmA
        {
            get
            {
                return this._IsAlarmA;
            }
            set
            {
                if (this._IsAlarmA != value)
                {
                    this.SendPropertyChanging();
                    this._IsAlarmA = value;
                    this.SendPropertyChanged("IsAlarmA");
                }
            }
        }

        private Nullable<bool> _IsAlarmB;

        [DataMember(Order = 11)]
        [Column(Storage = "_IsAlarmB", DbType = "Bit")]
        public Nullable<bool> IsAlarmB
        {
            get
            {
                return this._IsAlarmB;
            }
            set
            {
                if (this._IsAlarmB != value)
                {
                    this.SendPropertyChanging();
                    this._IsAlarmB = value;
                    this.SendPropertyChanged("IsAlarmB");
                }
            }
        }

        private Nullable<bool> _IsAlarmC;

        [DataMember(Order = 12)]
        [Column(Storage = "_IsAlarmC", DbType = "Bit")]
        public Nullable<bool> IsAlarmC
        {
            get
            {
                return this._IsAlarmC;
            }
            set
            {
                if (this._IsAlarmC != value)
                {
                    this.SendPropertyChanging();
                    this._IsAlarmC = value;
                    this.SendPropertyChanged("IsAlarmC");
                }
            }
        }

        private Nullable<bool> _IsAlarmD;

        [DataMember(Order = 13)]
        [Column(Storage = "_IsAlarmD", DbType = "Bit")]
        public Nullable<bool> IsAlarmD
        {
            get
            {
                return this._IsAlarmD;
            }
            set
            {
                if (this._IsAlarmD != value)
                {
                    this.SendPropertyChanging();
                    this._IsAlarmD = value;
                    this.SendPropertyChanged("IsAlarmD");
                }
            }
        }

        private Nullable<bool> _IsAlarmReed;

        [DataMember(Order = 14)]
        [Column(Storage = "_IsAlarmReed", DbType = "Bit")]
        public Nullable<bool> IsAlarmReed
        {
            get
            {
                return this._IsAlarmReed;
            }
            set
            {
                if (this._IsAlarmReed != value)
                {
                    this.SendPropertyChanging();
                    this._IsAlarmReed = value;
                    this.SendPropertyChanged("IsAlarmReed");
                }
            }
        }

        private Nullable<long> _SequenceNumber;

        /// <summary>
        /// BigInt like the identifiers above. The class does not compare successive values or
        /// detect gaps.
        /// </summary>
        [DataMember(Order = 15)]
        [Column(Storage = "_SequenceNumber", DbType = "BigInt")]
        public Nullable<long> SequenceNumber
        {
            get
            {
                return this._SequenceNumber;
            }
            set
            {
                if (this._SequenceNumber != value)
                {
                    this.SendPropertyChanging();
                    this._SequenceNumber = value;
                    this.SendPropertyChanged("SequenceNumber");
                }
            }
        }

        private string _DecodedMessage;

        /// <summary>
        /// Same 4000-character column type as RawContents, but the column keeps the property's own
        /// name because no Name is given.
        /// </summary>
        [DataMember(Order = 16)]
        [Column(Storage = "_DecodedMessage", DbType = "NVarChar(4000)")]
        public string DecodedMessage
        {
            get
            {
                return this._DecodedMessage;
            }
            set
            {
                if (this._DecodedMessage != value)
                {
                    this.SendPropertyChanging();
                    this._DecodedMessage = value;
                    this.SendPropertyChanged("DecodedMessage");
                }
            }
        }

        private Nullable<byte> _Command;

        /// <summary>
        /// TinyInt holds 0 to 255 in SQL Server, matching byte, so every byte value fits and the
        /// setter needs no range check.
        /// </summary>
        [DataMember(Order = 17)]
        [Column(Storage = "_Command", DbType = "TinyInt")]
        public Nullable<byte> Command
        {
            get
            {
                return this._Command;
            }
            set
            {
                if (this._Command != value)
                {
                    this.SendPropertyChanging();
                    this._Command = value;
                    this.SendPropertyChanged("Command");
                }
            }
        }

        private Nullable<byte> _Length;

        /// <summary>
        /// A byte like the other header fields. Its value is stored as given and is not compared
        /// with the length of RawContents or DecodedMessage.
        /// </summary>
        [DataMember(Order = 18)]
        [Column(Storage = "_Length", DbType = "TinyInt")]
        public Nullable<byte> Length
        {
            get
            {
                return this._Length;
            }
            set
            {
                if (this._Length != value)
                {
                    this.SendPropertyChanging();
                    this._Length = value;
                    this.SendPropertyChanged("Length");
                }
            }
        }

        private Nullable<byte> _SourceMID;

        /// <summary>
        /// SourceMID is a TinyInt and SourceSerialNumber a BigInt. They are separate columns with
        /// no link enforced here, and the same holds for HopMID and HopSerialNumber.
        /// </summary>
        [DataMember(Order = 19)]
        [Column(Storage = "_SourceMID", DbType = "TinyInt")]
        public Nullable<byte> SourceMID
        {
            get
            {
                return this._SourceMID;
            }
            set
            {
                if (this._SourceMID != value)
                {
                    this.SendPropertyChanging();
                    this._SourceMID = value;
                    this.SendPropertyChanged("SourceMID");
                }
            }
        }

        private Nullable<long> _SourceSerialNumber;

        [DataMember(Order = 20)]
        [Column(Storage = "_SourceSerialNumber", DbType = "BigInt")]
        public Nullable<long> SourceSerialNumber
        {
            get
            {
                return this._SourceSerialNumber;
            }
            set
            {
                if (this._SourceSerialNumber != value)
                {
                    this.SendPropertyChanging();
                    this._SourceSerialNumber = value;
                    this.SendPropertyChanged("SourceSerialNumber");
                }
            }
        }

        private Nullable<byte> _HopMID;

        [DataMember(Order = 21)]
        [Column(Storage = "_HopMID", DbType = "TinyInt")]
        public Nullable<byte> HopMID
        {
            get
            {
                return this._HopMID;
            }
            set
            {
                if (this._HopMID != value)
                {
                    this.SendPropertyChanging();
                    this._HopMID = value;
                    this.SendPropertyChanged("HopMID");
                }
            }
        }

        private Nullable<long> _HopSerialNumber;

        [DataMember(Order = 22)]
        [Column(Storage = "_HopSerialNumber", DbType = "BigInt")]
        public Nullable<long> HopSerialNumber
        {
            get
            {
                return this._HopSerialNumber;
            }
            set
            {
                if (this._HopSerialNumber != value)
                {
                    this.SendPropertyChanging();
                    this._HopSerialNumber = value;
                    this.SendPropertyChanged("HopSerialNumber");
                }
            }
        }

        private Nullable<byte> _TraceCount;

        /// <summary>
        /// Byte range 0 to 255. A larger int needs an explicit cast before reaching this setter;
        /// for example, (byte)300 in an unchecked context yields 44, since 300 − 256 = 44, and that
        /// is what gets stored.
        /// </summary>
        [DataMember(Order = 23)]
        [Column(Storage = "_TraceCount", DbType = "TinyInt")]
        public Nullable<byte> TraceCount
        {
            get
            {
                return this._TraceCount;
            }
            set
            {
                if (this._TraceCount != value)
                {
                    this.SendPropertyChanging();
                    this._TraceCount = value;
                    this.SendPropertyChanged("TraceCount");
                }
            }
        }

        private Nullable<byte> _HopCount;

        /// <summary>
        /// Same byte range as TraceCount. The two counts are stored independently, and no relation
        /// between them is checked.
        /// </summary>
        [DataMember(Order = 24)]
        [Column(Storage = "_HopCount", DbType = "TinyInt")]
        public Nullable<byte> HopCount
        {
            get
            {
                return this._HopCount;
            }
            set
            {
                if (this._HopCount != value)
                {
                    this.SendPropertyChanging();
                    this._HopCount = value;
                    this.SendPropertyChanged("HopCount");
                }
            }
        }

        private Nullable<byte> _MessageClass;

        /// <summary>
        /// Stored as a raw byte. No mapping to an enum or lookup exists in this class.
        /// </summary>
        [DataMember(Order = 25)]
        [Column(Storage = "_MessageClass", DbType = "TinyInt")]
        public Nullable<byte> MessageClass
        {
            get
            {
                return this._MessageClass;
            }
            set
            {
                if (this._MessageClass != value)
                {
                    this.SendPropertyChanging();
                    this._MessageClass = value;
                    this.SendPropertyChanged("MessageClass");
                }
            }
        }

        private Nullable<byte> _ProductTypeIdentifier;

        [DataMember(Order = 26)]
        [Column(Storage = "_ProductTypeIdentifier", DbType = "TinyInt")]
        public Nullable<byte> ProductTypeIdentifier
        {
            get
            {
                return this._ProductTypeIdentifier;
            }
            set
            {
                if (this._ProductTypeIdentifier != value)
                {
                    this.SendPropertyChanging();
                    this._ProductTypeIdentifier = value;
                    this.SendPropertyChanged("ProductTypeIdentifier");
                }
            }
        }

        private Nullable<byte> _Status1;

        /// <summary>
        /// Status1 and Status2 keep the raw status bytes. The boolean flags above are separate
        /// columns, not views over these bytes.
        /// </summary>
        [DataMember(Order = 27)]
        [Column(Storage = "_Status1", DbType = "TinyInt")]
        public Nullable<byte> Status1
        {
            get
            {
                return this._Status1;
            }
            set
            {
                if (this._Status1 != value)
                {
                    this.SendPropertyChanging();
                    this._Status1 = value;
                    this.SendPropertyChanged("Status1");
                }
            }
        }

        private Nullable<byte> _Status2;

        [DataMember(Order = 28)]
        [Column(Storage = "_Status2", DbType = "TinyInt")]
        public Nullable<byte> Status2
        {
            get
            {
                return this._Status2;
            }
            set
            {
                if (this._Status2 != value)
                {
                    this.SendPropertyChanging();
                    this._Status2 = value;
                    this.SendPropertyChanged("Status2");
                }
            }
        }

        private Nullable<byte> _RfSignalLevel;

        /// <summary>
        /// RfSignalLevel and RfSignalMargin, at Order 29 and 30, are the last serialized members.
        /// Both are raw bytes in the 0 to 255 range.
        /// </summary>
        [DataMember(Order = 29)]
        [Column(Storage = "_RfSignalLevel", DbType = "TinyInt")]
        public Nullable<byte> RfSignalLevel
        {
            get
            {
                return this._RfSignalLevel;
            }
            set
            {
                if (this._RfSignalLevel != value)
                {
                    this.SendPropertyChanging();
                    this._RfSignalLevel = value;
                    this.SendPropertyChanged("RfSignalLevel");
                }
            }
        }

        private Nullable<byte> _RfSignalMargin;

        [DataMember(Order = 30)]
        [Column(Storage = "_RfSignalMargin", DbType = "TinyInt")]
        public Nullable<byte> RfSignalMargin
        {
            get
            {
                return this._RfSignalMargin;
            }
            set
            {
                if (this._RfSignalMargin != value)
                {
                    this.SendPropertyChanging();
                    this._RfSignalMargin = value;
                    this.SendPropertyChanged("RfSignalMargin");
                }
            }
        }

        #endregion
        #region Change-Tracking

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Called before every field write with one shared, empty-named argument. A listener
        /// therefore learns that the entity is about to change but not which property; the name
        /// arrives only with PropertyChanged.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, RawMessage.emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Creates a new argument per call carrying the name passed by the setter, which is the
        /// property's own name, for example "RfSignalMargin".
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Serialization Cleanup

        private void Initialize()
        {
        }

        #region OnDeserializing

        /// <summary>
        /// DataContract deserialization skips the constructor, so this callback is where
        /// construction-time setup runs for a deserialized message. It calls the same Initialize as
        /// the constructor, keeping both paths alike.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        #endregion

        /// <summary>
        /// Static and never modified, so one instance serves every RawMessage and needs no
        /// recreation after deserialization.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        #endregion
    }
}
