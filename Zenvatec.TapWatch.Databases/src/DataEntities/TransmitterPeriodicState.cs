/*
 * Maps one transmitter's state for a single period to a LINQ to SQL table row and to a data
 * contract, raising change notifications on every mapped setter. Each new or deserializing
 * instance goes through Initialize, which resets the Transmitter reference and gives the object a
 * fresh GUID key and a UTC creation time. The Transmitter association and TransmitterID are kept
 * in step: once the reference is set, only the Transmitter setter may move the key. Two static
 * methods fill an existing instance. Synchronize copies from the PgDatabase state and its read.
 * SynchronizeFromCheckInState looks up a local transmitter and copies a check-in, marking the row
 * temporary.
 */
using System;
using System.Data.Linq;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Zenvatec.TapWatch.LoggerWare.PgDatabase;
using rdlTransmitterPeriodicState = Zenvatec.TapWatch.LoggerWare.PgDatabase.TransmittersPeriodicState;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
    /// <summary>
    /// The DataMember attributes set the serialized order 1 to 23, and the Column attributes set
    /// what is persisted. The auto-properties near the end of the class carry neither attribute, so
    /// they are neither stored nor serialized.
    /// </summary>
    [DataContract]
    [Table(Name="")]
    public class TransmitterPeriodicState : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance with an empty property name is raised before every change.
        /// PropertyChanging listeners learn only that something is about to change, not which
        /// property, and no new args object is allocated per change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private System.Guid _ID;

        /// <summary>
        /// Starts as null; OnCreated then sets it to the current UTC time during construction.
        /// </summary>
        private System.Nullable<System.DateTime> _Created = default(System.Nullable<System.DateTime>);

        private System.Nullable<System.DateTime> _Modified = default(System.Nullable<System.DateTime>);

        private System.Guid _TransmitterID;

        private int _Count;

        private bool _IsTamper;

        private bool _IsBatteryLow;

        private System.Nullable<long> _RFSignalLevel;

        private System.Nullable<long> _RFSignalMargin;

        /// <summary>
        /// A non-nullable DateTime, so it holds DateTime.MinValue until one of the synchronize
        /// methods or a caller sets it.
        /// </summary>
        private System.DateTime _Received;

        private System.Nullable<int> _HopCount;

        private System.Nullable<long> _FirstHopUID;

        private bool _IsInactive;

        /// <summary>
        /// Also non-nullable, so it stays DateTime.MinValue until assigned.
        /// </summary>
        private System.DateTime _Period;

        private bool _HadExceptionDuringPeriod;

        private bool _IsReset;

        private double _InitialMeterCount;

        private string _SerialNumber;

        private System.Nullable<uint> _SequenceNumber;

        private System.Nullable<System.Guid> _PropertyID;

        private System.Nullable<bool> _IsRapid;

        private System.Nullable<bool> _IsAsleep;

        private System.Nullable<bool> _IsTemporary;

        /// <summary>
        /// Holds the loaded or assigned parent Transmitter. Its HasLoadedOrAssignedValue flag
        /// decides whether TransmitterID may still be set directly.
        /// </summary>
        private EntityRef<Transmitter> _Transmitter;

        /// <summary>
        /// Construction runs the same Initialize path used by deserialization, so every new
        /// instance already has an ID and a Created time.
        /// </summary>
        public TransmitterPeriodicState()
        {
            this.Initialize();
        }

        /// <summary>
        /// Primary key, normally the GUID assigned in OnCreated. Because of the equality check in
        /// the setter, assigning the same GUID again raises no events.
        /// </summary>
        [DataMember(Order = 1)]
        [Column(Storage = "_ID", IsPrimaryKey = true)]
        public System.Guid ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                if ((this._ID != value))
                {
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// UpdateCheck.Never leaves Created out of the optimistic concurrency comparison that LINQ
        /// to SQL makes when it updates the row.
        /// </summary>
        [DataMember(Order = 2)]
        [Column(Storage = "_Created", DbType = "DateTime", UpdateCheck = UpdateCheck.Never)]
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

        [DataMember(Order = 3)]
        [Column(Storage = "_Modified", DbType = "DateTime", UpdateCheck = UpdateCheck.Never)]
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
        /// Foreign key column that matches Transmitter.ID through the association declared further
        /// down.
        /// </summary>
        [DataMember(Order = 4)]
        [Column(Storage = "_TransmitterID")]
        public System.Guid TransmitterID
        {
            get
            {
                return this._TransmitterID;
            }
            set
            {
                if ((this._TransmitterID != value))
                {
                    // Once the Transmitter reference is loaded or assigned, changing the key
                    // directly throws. For example, if the loaded parent's ID is A, setting B
                    // throws, while setting A again passes the outer check without raising
                    // anything.
                    if (this._Transmitter.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._TransmitterID = value;
                    this.SendPropertyChanged("TransmitterID");
                }
            }
        }

        [DataMember(Order = 5)]
        [Column(Storage = "_Count")]
        public int Count
        {
            get
            {
                return this._Count;
            }
            set
            {
                if ((this._Count != value))
                {
                    this.SendPropertyChanging();
                    this._Count = value;
                    this.SendPropertyChanged("Count");
                }
            }
        }

        [DataMember(Order = 6)]
        [Column(Storage = "_IsTamper")]
        public bool IsTamper
        {
            get
            {
                return this._IsTamper;
            }
            set
            {
                if ((this._IsTamper != value))
                {
                    this.SendPropertyChanging();
                    this._IsTamper = value;
                    this.SendPropertyChanged("IsTamper");
                }
            }
        }

        [DataMember(Order = 7)]
        [Column(Storage = "_IsBatteryLow")]
        public bool IsBatteryLow
        {
            get
            {
                return this._IsBatteryLow;
            }
            set
            {
                if ((this._IsBatteryLow != value))
                {
                    this.SendPropertyChanging();
                    this._IsBatteryLow = value;
                    this.SendPropertyChanged("IsBatteryLow");
                }
            }
        }

        [DataMember(Order = 8)]
        [Column(Storage = "_RFSignalLevel")]
        public System.Nullable<long> RFSignalLevel
        {
            get
            {
                return this._RFSignalLevel;
            }
            set
            {
                if ((this._RFSignalLevel != value))
                {
                    this.SendPropertyChanging();
                    this._RFSignalLevel = value;
                    this.SendPropertyChanged("RFSignalLevel");
                }
            }
        }

        [DataMember(Order = 9)]
        [Column(Storage = "_RFSignalMargin")]
        public System.Nullable<long> RFSignalMargin
        {
            get
            {
                return this._RFSignalMargin;
            }
            set
            {
                if ((this._RFSignalMargin != value))
                {
                    this.SendPropertyChanging();
                    this._RFSignalMargin = value;
                    this.SendPropertyChanged("RFSignalMargin");
                }
            }
        }

        [DataMember(Order = 10)]
        [Column(Storage = "_Received")]
        public System.DateTime Received
        {
            get
            {
                return this._Received;
            }
            set
            {
                if ((this._Received != value))
                {
                    this.SendPropertyChanging();
                    this._Received = value;
                    this.SendPropertyChanged("Received");
                }
            }
        }

        [DataMember(Order = 11)]
        [Column(Storage = "_HopCount")]
        public System.Nullable<int> HopCount
        {
            get
            {
                return this._HopCount;
            }
            set
            {
                if ((this._HopCount != value))
                {
                    this.SendPropertyChanging();
                    this._HopCount = value;
                    this.SendPropertyChanged("HopCount");
                }
            }
        }

        [DataMember(Order = 12)]
        [Column(Storage = "_FirstHopUID")]
        public System.Nullable<long> FirstHopUID
        {
            get
            {
                return this._FirstHopUID;
            }
            set
            {
                if ((this._FirstHopUID != value))
                {
                    this.SendPropertyChanging();
                    this._FirstHopUID = value;
                    this.SendPropertyChanged("FirstHopUID");
                }
            }
        }

        [DataMember(Order = 13)]
        [Column(Storage = "_IsInactive")]
        public bool IsInactive
        {
            get
            {
                return this._IsInactive;
            }
            set
            {
                if ((this._IsInactive != value))
                {
                    this.SendPropertyChanging();
                    this._IsInactive = value;
                    this.SendPropertyChanged("IsInactive");
                }
            }
        }

        [DataMember(Order = 14)]
        [Column(Storage = "_Period")]
        public System.DateTime Period
        {
            get
            {
                return this._Period;
            }
            set
            {
                if ((this._Period != value))
                {
                    this.SendPropertyChanging();
                    this._Period = value;
                    this.SendPropertyChanged("Period");
                }
            }
        }

        [DataMember(Order = 15)]
        [Column(Storage = "_HadExceptionDuringPeriod")]
        public bool HadExceptionDuringPeriod
        {
            get
            {
                return this._HadExceptionDuringPeriod;
            }
            set
            {
                if ((this._HadExceptionDuringPeriod != value))
                {
                    this.SendPropertyChanging();
                    this._HadExceptionDuringPeriod = value;
                    this.SendPropertyChanged("HadExceptionDuringPeriod");
                }
            }
        }

        [DataMember(Order = 16)]
        [Column(Storage = "_IsReset")]
        public bool IsReset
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

        /// <summary>
        /// Also excluded from concurrency checks. Because the setter compares with !=, assigning
        /// NaN always counts as a change, since NaN never equals itself.
        /// </summary>
        [DataMember(Order = 17)]
        [Column(Storage = "_InitialMeterCount", UpdateCheck = UpdateCheck.Never)]
        public double InitialMeterCount
        {
            get
            {
                return this._InitialMeterCount;
            }
            set
            {
                if ((this._InitialMeterCount != value))
                {
                    this.SendPropertyChanging();
                    this._InitialMeterCount = value;
                    this.SendPropertyChanged("InitialMeterCount");
                }
            }
        }

        /// <summary>
        /// The static type is string, so != compares text, not references; assigning an equal
        /// string raises no events.
        /// </summary>
        [DataMember(Order = 18)]
        [Column(Storage = "_SerialNumber")]
        public string SerialNumber
        {
            get
            {
                return this._SerialNumber;
            }
            set
            {
                if ((this._SerialNumber != value))
                {
                    this.SendPropertyChanging();
                    this._SerialNumber = value;
                    this.SendPropertyChanged("SerialNumber");
                }
            }
        }

        /// <summary>
        /// The lifted comparison treats null and null as equal, so clearing an already-null value
        /// raises nothing.
        /// </summary>
        [DataMember(Order = 19)]
        [Column(Storage = "_SequenceNumber")]
        public System.Nullable<uint> SequenceNumber
        {
            get
            {
                return this._SequenceNumber;
            }
            set
            {
                if ((this._SequenceNumber != value))
                {
                    this.SendPropertyChanging();
                    this._SequenceNumber = value;
                    this.SendPropertyChanged("SequenceNumber");
                }
            }
        }

        [DataMember(Order = 20)]
        [Column(Storage = "_PropertyID")]
        public System.Nullable<System.Guid> PropertyID
        {
            get
            {
                return this._PropertyID;
            }
            set
            {
                if ((this._PropertyID != value))
                {
                    this.SendPropertyChanging();
                    this._PropertyID = value;
                    this.SendPropertyChanged("PropertyID");
                }
            }
        }

        [DataMember(Order = 21)]
        [Column(Storage = "_IsRapid")]
        public System.Nullable<bool> IsRapid
        {
            get
            {
                return this._IsRapid;
            }
            set
            {
                if ((this._IsRapid != value))
                {
                    this.SendPropertyChanging();
                    this._IsRapid = value;
                    this.SendPropertyChanged("IsRapid");
                }
            }
        }

        [DataMember(Order = 22)]
        [Column(Storage = "_IsAsleep")]
        public System.Nullable<bool> IsAsleep
        {
            get
            {
                return this._IsAsleep;
            }
            set
            {
                if ((this._IsAsleep != value))
                {
                    this.SendPropertyChanging();
                    this._IsAsleep = value;
                    this.SendPropertyChanged("IsAsleep");
                }
            }
        }

        [DataMember(Order = 23)]
        [Column(Storage = "_IsTemporary")]
        public System.Nullable<bool> IsTemporary
        {
            get
            {
                return this._IsTemporary;
            }
            set
            {
                if ((this._IsTemporary != value))
                {
                    this.SendPropertyChanging();
                    this._IsTemporary = value;
                    this.SendPropertyChanged("IsTemporary");
                }
            }
        }

        /// <summary>
        /// Links TransmitterID on this row to ID on Transmitter. The setter below keeps both sides
        /// of the link in step.
        /// </summary>
        [Association(Name="Transmitter_TransmitterPeriodicState", Storage="_Transmitter", ThisKey="TransmitterID", OtherKey="ID", IsForeignKey=true)]
        public Transmitter Transmitter
        {
            get
            {
                return this._Transmitter.Entity;
            }
            set
            {
                Transmitter previousValue = this._Transmitter.Entity;
                // The body also runs when nothing has been loaded or assigned yet. On a fresh
                // instance, setting Transmitter to null still goes through and resets
                // TransmitterID to Guid.Empty.
                if (((previousValue != value) 
                            || (this._Transmitter.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The reference is cleared before the old parent's collection is updated.
                        // Any call back into this setter during Remove then finds no previous
                        // value.
                        this._Transmitter.Entity = null;
                        previousValue.TransmitterPeriodicStates.Remove(this);
                    }
                    this._Transmitter.Entity = value;
                    if ((value != null))
                    {
                        value.TransmitterPeriodicStates.Add(this);
                        // Writes the field, not the TransmitterID property. That setter would
                        // throw here, because the EntityRef now counts as assigned.
                        this._TransmitterID = value.ID;
                    }
                    else
                    {
                        // A detached row carries Guid.Empty as its foreign key.
                        this._TransmitterID = default(System.Guid);
                    }
                    this.SendPropertyChanged("Transmitter");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;
 
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual so a subclass can change how the pre-change notice is raised. It is called
        /// before every field write in the setters.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Unlike the changing notice, this creates new args carrying the specific property name
        /// for each change.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Shared by the constructor and the deserialization hook. DataContractSerializer does not
        /// run constructors, so without the hook a deserialized object would skip this setup.
        /// </summary>
        private void Initialize()
        {
            this._Transmitter = default(EntityRef<Transmitter>);
            // The reference is reset before OnCreated runs. OnCreated assigns through the public
            // setters, so it raises events; at construction time no handler is subscribed yet.
            OnCreated();
        }

        /// <summary>
        /// Runs before members are read from the stream. The fresh ID and Created set by OnCreated
        /// are overwritten by serialized values whenever the stream carries them.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing()]
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

        private void OnCreated()
        {
            // A new GUID each time, so callers never need to assign the key before inserting.
            ID = Guid.NewGuid();
            Created = DateTime.UtcNow;
            return;
        }

        /// <summary>
        /// Plain properties with no mapping or serialization attributes. Nothing in this class
        /// reads or writes them.
        /// </summary>
        public DateTime Date { get; set; }
        public string PropertyCode { get; set; }
        public string PropertyName { get; set; }
        public string BuildingName { get; set; }
        public string UnitName { get; set; }
        public string MeterSerialNumber { get; set; }
        public string MeterConnection { get; set; }
        public string MeterUtilityType { get; set; }
        public string Model { get; set; }

        public UInt32? TxID { get; set; }

        public string TapWatch2Index { get; set; }

        /// <summary>
        /// Overwrites the mapped fields of an existing entity from the PgDatabase period state and
        /// its read, and returns true. The key, IsTemporary and the Transmitter reference are not
        /// touched.
        /// </summary>
        public static bool Synchronize(Property property, TapWatchProperty rdlProperty, Transmitter transmitter, TransmitterPeriodicState transmitterPeriodicState, 
                              rdlTransmitterPeriodicState rdlTransmitterPeriodicState, rdlTransmitterPeriodicState.Read rdlRead)
        {
            // The constructor already sets Created, so this only fills rows whose Created is null,
            // such as a deserialized object whose stream carried no value.
            if (transmitterPeriodicState.Created == null) transmitterPeriodicState.Created = DateTime.UtcNow;

            transmitterPeriodicState.PropertyID               = rdlProperty.ID;
            // This goes through the setter, so it throws if a different Transmitter is already
            // loaded on this entity.
            transmitterPeriodicState.TransmitterID            = transmitter.ID;
            // The timestamps taken from the source all pass through Utility.VerifyDateIsUtc.
            // Created above uses DateTime.UtcNow directly.
            transmitterPeriodicState.Modified                 = Utility.VerifyDateIsUtc(rdlTransmitterPeriodicState.Modified);
            transmitterPeriodicState.Count                    = rdlRead.SubmeterCount;
            // Stored as text, so the source serial number is converted with ToString.
            transmitterPeriodicState.SerialNumber             = rdlRead.SerialNumber.ToString();
            transmitterPeriodicState.InitialMeterCount        = rdlRead.InitialMeterReading;
            transmitterPeriodicState.FirstHopUID              = rdlRead.FirstHop;
            transmitterPeriodicState.HadExceptionDuringPeriod = rdlRead.HadExceptionDuringPeriod;
            transmitterPeriodicState.HopCount                 = rdlRead.HopCount;
            transmitterPeriodicState.IsBatteryLow             = rdlRead.IsBatteryLow;
            transmitterPeriodicState.IsInactive               = rdlRead.IsInactive;
            transmitterPeriodicState.IsReset                  = rdlRead.IsReset;
            transmitterPeriodicState.IsTamper                 = rdlRead.IsTamper;
            transmitterPeriodicState.Period                   = Utility.VerifyDateIsUtc(rdlTransmitterPeriodicState.Period);
            // The period number of the source state becomes the sequence number, cast to fit the
            // nullable uint column.
            transmitterPeriodicState.SequenceNumber           = (uint)rdlTransmitterPeriodicState.PeriodNumber;
            // Received comes from the read's last-heard time, not from the period state.
            transmitterPeriodicState.Received                 = Utility.VerifyDateIsUtc(rdlRead.LastHeard);
            transmitterPeriodicState.RFSignalLevel            = rdlRead.RfSignalLevel;
            transmitterPeriodicState.RFSignalMargin           = rdlRead.RfSignalMargin;
            // IsTemporary is never assigned in this method, so a row that
            // SynchronizeFromCheckInState marked temporary keeps that flag after being
            // synchronized here.
            transmitterPeriodicState.IsRapid                  = rdlRead.IsRapid;
            transmitterPeriodicState.IsAsleep                 = rdlRead.IsAsleep;

            // There is no false path; any failure surfaces as an exception from the assignments
            // above.
            return true;
        }
        
        /// <summary>
        /// Fills the entity from a check-in when a matching local transmitter exists. It returns
        /// false and leaves the entity unchanged when the check-in has no transmitter ID or no
        /// transmitter matches.
        /// </summary>
        public static bool SynchronizeFromCheckInState(TapWatchDataContext dataContext, 
                                              TransmitterPeriodicState transmitterPeriodicState,
                                              Property localProperty,
                                              CheckinState checkinState,
                                              DateTime period)
        {
            

            // Returns before the query runs, so the entity stays unchanged.
            if (checkinState.TransmitterID.IsNullOrEmpty()) return false;

            // The lookup matches on the local property's ID and on the device UID in text form.
            // The check-in's TransmitterID is only tested for presence above and is not used here.
            // With several matches, FirstOrDefault takes whichever row the unordered query returns
            // first.
            var transmitter = dataContext.Transmitters.
                                                Where(t => t.PropertyID == localProperty.ID &&
                                                         t.SerialNumber == checkinState.DeviceUID.ToString()).FirstOrDefault();

            if (transmitter == null) return false;

            // Marks the row as temporary; nothing else in this class clears the flag.
            transmitterPeriodicState.IsTemporary = true;

            // Same foreign-key rule as in Synchronize: this throws if a different Transmitter is
            // already loaded on the entity.
            transmitterPeriodicState.TransmitterID            = transmitter.ID;
            // PropertyID is copied from the check-in, while the transmitter lookup filtered on
            // localProperty.ID.
            transmitterPeriodicState.PropertyID               = checkinState.PropertyID;
            transmitterPeriodicState.Modified                 = checkinState.Modified;
            // A missing count becomes zero; for example, null gives 0 and 7 gives 7.
            transmitterPeriodicState.Count                    = checkinState.Count.HasValue ? (int)checkinState.Count : 0;
            // Serial number and initial meter count come from the local transmitter and its Meter,
            // not from the check-in.
            transmitterPeriodicState.SerialNumber             = transmitter.SerialNumber;
            transmitterPeriodicState.InitialMeterCount        = transmitter.Meter.InitialMeterCount;
            transmitterPeriodicState.FirstHopUID              = checkinState.FirstHopUID;
            transmitterPeriodicState.HadExceptionDuringPeriod = checkinState.HadExceptionDuringPeriod;
            transmitterPeriodicState.HopCount                 = checkinState.HopCount;
            transmitterPeriodicState.IsBatteryLow             = checkinState.IsBatteryLow;
            transmitterPeriodicState.IsInactive               = checkinState.IsInactive;
            transmitterPeriodicState.IsReset                  = checkinState.IsReset;
            transmitterPeriodicState.IsTamper                 = checkinState.IsTamper;
            // Period is taken from the caller as given, without the UTC check that Synchronize
            // applies to its dates.
            transmitterPeriodicState.Period                   = period;
            
            transmitterPeriodicState.Received                 = checkinState.Received;
            transmitterPeriodicState.RFSignalLevel            = checkinState.RFSignalLevel;
            transmitterPeriodicState.RFSignalMargin           = checkinState.RFSignalMargin;
            // A check-in supplies no period number, so the sequence number is cleared to null.
            transmitterPeriodicState.SequenceNumber           = null;
            transmitterPeriodicState.IsRapid                  = checkinState.IsRapid;
            transmitterPeriodicState.IsAsleep                 = checkinState.IsAsleep;

            // Reached only after the transmitter was found and every field above was written.
            return true;
        }
    }
}
