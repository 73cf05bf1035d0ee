/*
 * Maps one transmitter row to a LINQ to SQL entity that can also be serialized as a data contract.
 * Each column setter raises change notifications so the change tracker sees edits. Association
 * properties keep both ends of each link and the matching foreign key field in step. A serializing
 * flag, set and cleared by the serialization callbacks, lets collection getters return null for
 * sets never loaded. Static and instance Synchronize methods copy values between this entity,
 * another copy of it and the PgDatabase transmitter, converting serial numbers and model IDs on
 * the way.
 */
namespace Zenvatec.TapWatch.Databases.DataEntities
{
    using System;
    using System.Data;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using Zenvatec.TapWatch.Databases.Initializers;
    using Zenvatec.TapWatch.LoggerWare.PgDatabase;
    using System.Collections.Generic;
    using Zenvatec.TapWatch.Databases.DataEntities;

    [DataContract]
    [Table(Name="")]
    public class Transmitter : INotifyPropertyChanging, INotifyPropertyChanged, IRFDevice
    {
        
        /// <summary>
        /// One shared argument object serves every PropertyChanging event, because the property
        /// name is never passed to it.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private System.Guid _ID;

        private System.Nullable<System.DateTime> _Created = default(System.Nullable<System.DateTime>);
        
        private string _CreatedBy;
        
        private System.Nullable<System.DateTime> _Modified = default(System.Nullable<System.DateTime>);
        
        private string _ModifiedBy;
        
        private System.Guid _MeterID;
        
        /// <summary>
        /// Backs the PropertyID property and is the foreign key of the Property association, not of
        /// a separately named network link.
        /// </summary>
        private System.Nullable<System.Guid> _NetworkID;
        
        private System.Nullable<System.Guid> _TransmitterModelID;
        
        private string _Location;
        
        private string _SerialNumber;
        
        private System.Nullable<System.DateTime> _LastCheckedIn;
        
        private System.Nullable<int> _Action;
        
        /// <summary>
        /// Holds TransmitterPeriodicState children and is exposed as TransmitterPeriodicStates,
        /// despite the field name.
        /// </summary>
        private EntitySet<TransmitterPeriodicState> _TransmitterMessages;
        
        /// <summary>
        /// Holds TransmitterMessage children and is exposed as TransmitterMessages.
        /// </summary>
        private EntitySet<TransmitterMessage> _TransmitterExceptions;

        private EntitySet<CheckinState> _CheckinStates;
        
        private EntityRef<Meter> _Meter;
        
        private EntityRef<TransmitterModel> _TransmitterModel;
    
        private EntityRef<Property> _Property;

        /// <summary>
        /// True only between OnSerializing and OnSerialized, so the collection getters can return
        /// null for sets that were neither loaded nor assigned.
        /// </summary>
        private bool serializing;

        public Transmitter()
        {
            // Builds the collections and sets fresh ID and timestamps; deserialization repeats
            // this through OnDeserializing.
            this.Initialize();
        }

        [DataMember(Order=1)]
        [Column(Storage="_ID", IsPrimaryKey=true)]
        public System.Guid ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                // Equal values raise no events, so assigning the same ID again is not tracked as
                // an edit.
                if ((this._ID != value))
                {
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                }
            }
        }
        
        [Column(Storage="_Created", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=2)]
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
        
        [Column(Storage="_CreatedBy")]
        [DataMember(Order=3)]
        public string CreatedBy
        {
            get
            {
                return this._CreatedBy;
            }
            set
            {
                if ((this._CreatedBy != value))
                {
                    this.SendPropertyChanging();
                    this._CreatedBy = value;
                    this.SendPropertyChanged("CreatedBy");
                }
            }
        }
        
        [Column(Storage="_Modified", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=4)]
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
        
        [Column(Storage="_ModifiedBy")]
        [DataMember(Order=5)]
        public string ModifiedBy
        {
            get
            {
                return this._ModifiedBy;
            }
            set
            {
                if ((this._ModifiedBy != value))
                {
                    this.SendPropertyChanging();
                    this._ModifiedBy = value;
                    this.SendPropertyChanged("ModifiedBy");
                }
            }
        }
        
        [DataMember(Order=6)]
        [Column(Storage="_MeterID")]
        public System.Guid MeterID
        {
            get
            {
                return this._MeterID;
            }
            set
            {
                if ((this._MeterID != value))
                {
                    // Once the Meter association is loaded or assigned, the key can only change
                    // through the Meter property; changing it here throws instead of leaving key
                    // and entity out of step.
                    if (this._Meter.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._MeterID = value;
                    this.SendPropertyChanged("MeterID");
                }
            }
        }

        [Column(Storage="_NetworkID")]
        [DataMember(Order=7)]
        public System.Nullable<System.Guid> PropertyID
        {
            get
            {
                return this._NetworkID;
            }
            set
            {
                if ((this._NetworkID != value))
                {
                    // Same rule as MeterID: with Property loaded or assigned, a different key
                    // throws ForeignKeyReferenceAlreadyHasValueException.
                    if (this._Property.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._NetworkID = value;
                    this.SendPropertyChanged("PropertyID");
                }
            }
        }
        
        [Column(Storage="_TransmitterModelID")]
        [DataMember(Order=8)]
        public System.Nullable<System.Guid> TransmitterModelID
        {
            get
            {
                return this._TransmitterModelID;
            }
            set
            {
                if ((this._TransmitterModelID != value))
                {
                    // Same guard for the model: a loaded or assigned TransmitterModel blocks
                    // direct key changes.
                    if (this._TransmitterModel.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._TransmitterModelID = value;
                    this.SendPropertyChanged("TransmitterModelID");
                }
            }
        }
        
        [Column(Storage="_Location", DbType="NVarChar(512)")]
        [DataMember(Order=9)]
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
        
        [Column(Storage="_SerialNumber")]
        [DataMember(Order=10)]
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
        
        [Column(Storage="_LastCheckedIn")]
        [DataMember(Order=11)]
        public System.Nullable<System.DateTime> LastCheckedIn
        {
            get
            {
                return this._LastCheckedIn;
            }
            set
            {
                if ((this._LastCheckedIn != value))
                {
                    this.SendPropertyChanging();
                    this._LastCheckedIn = value;
                    this.SendPropertyChanged("LastCheckedIn");
                }
            }
        }

        [Column(Storage="_Action")]
        [DataMember(Order=12)]
        public System.Nullable<int> Action
        {
            get
            {
                return this._Action;
            }
            set
            {
                if ((this._Action != value))
                {
                    this.SendPropertyChanging();
                    this._Action = value;
                    this.SendPropertyChanged("Action");
                }
            }
        }

        [Association(Name = "Transmitter_TransmitterPeriodicState", Storage = "_TransmitterMessages", ThisKey = "ID", OtherKey = "TransmitterID")]
        [DataMember(Order = 13, EmitDefaultValue = false)]
        public EntitySet<TransmitterPeriodicState> TransmitterPeriodicStates
        {
            get
            {
                // While serializing, an unloaded set yields null, and EmitDefaultValue=false then
                // leaves the member out, so the serializer never enumerates a set that was not
                // fetched.
                if (serializing && !_TransmitterMessages.HasLoadedOrAssignedValues)
                {
                    return null;
                } return _TransmitterMessages;
            }
            set
            {
                // Assign replaces the contents; the attach and detach callbacks then fix each
                // child's back-reference.
                this._TransmitterMessages.Assign(value);
            }
        }
        
        [DataMember(Order=14, EmitDefaultValue=false)]
        [Association(Name="Transmitter_TransmitterMessage", Storage="_TransmitterExceptions", ThisKey="ID", OtherKey="TransmitterID")]
        public EntitySet<TransmitterMessage> TransmitterMessages
        {
            get
            {
                if (serializing && !_TransmitterExceptions.HasLoadedOrAssignedValues)
                {
                    return null;
                } return _TransmitterExceptions;
            }
            set
            {
                this._TransmitterExceptions.Assign(value);
            }
        }
        
        [Association(Name="Transmitter_CheckinState", Storage="_CheckinStates", ThisKey="ID", OtherKey="TransmitterID")]
        [DataMember(Order=15, EmitDefaultValue=false)]
        public EntitySet<CheckinState> CheckinStates
        {
            get
            {
                if (serializing && !_CheckinStates.HasLoadedOrAssignedValues)
                {
                    return null;
                } return _CheckinStates;
            }
            set
            {
                this._CheckinStates.Assign(value);
            }
        }
        
        [Association(Name="Meter_Transmitter", Storage="_Meter", ThisKey="MeterID", OtherKey="ID", IsForeignKey=true)]
        public Meter Meter
        {
            get
            {
                return this._Meter.Entity;
            }
            set
            {
                Meter previousValue = this._Meter.Entity;
                // Also runs when the reference was never loaded, so even assigning null the first
                // time marks it as assigned and clears the key.
                if (((previousValue != value) 
                            || (this._Meter.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The old reference is cleared before the old meter's Transmitter is
                        // nulled, so that meter's own setter finds nothing left to detach here.
                        this._Meter.Entity = null;
                        previousValue.Transmitter = null;
                    }
                    this._Meter.Entity = value;
                    if ((value != null))
                    {
                        value.Transmitter = this;
                        // The key field is written directly: the MeterID setter would throw now
                        // that the reference holds a value, and no MeterID change event is raised.
                        this._MeterID = value.ID;
                    }
                    else
                    {
                        // With no meter the non-nullable key falls back to Guid.Empty.
                        this._MeterID = default(System.Guid);
                    }
                    this.SendPropertyChanged("Meter");
                }
            }
        }
        
        [Association(Name="TransmitterModel_Transmitter", Storage="_TransmitterModel", ThisKey="TransmitterModelID", OtherKey="ID", IsForeignKey=true)]
        public TransmitterModel TransmitterModel
        {
            get
            {
                return this._TransmitterModel.Entity;
            }
            set
            {
                TransmitterModel previousValue = this._TransmitterModel.Entity;
                if (((previousValue != value) 
                            || (this._TransmitterModel.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._TransmitterModel.Entity = null;
                        // Unlike Meter, which holds one transmitter, a model keeps a collection,
                        // so this transmitter is removed from the old model's list and added to
                        // the new one.
                        previousValue.Transmitters.Remove(this);
                    }
                    this._TransmitterModel.Entity = value;
                    if ((value != null))
                    {
                        value.Transmitters.Add(this);
                        this._TransmitterModelID = value.ID;
                    }
                    else
                    {
                        // A nullable key, so clearing the model leaves TransmitterModelID null
                        // rather than Guid.Empty.
                        this._TransmitterModelID = default(Nullable<System.Guid>);
                    }
                    this.SendPropertyChanged("TransmitterModel");
                }
            }
        }
        
        [Association(Name="Property_Transmitter", Storage="_Property", ThisKey="PropertyID", OtherKey="ID", IsForeignKey=true)]
        public Property Property
        {
            get
            {
                return this._Property.Entity;
            }
            set
            {
                Property previousValue = this._Property.Entity;
                if (((previousValue != value) 
                            || (this._Property.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Property.Entity = null;
                        previousValue.Transmitters.Remove(this);
                    }
                    this._Property.Entity = value;
                    if ((value != null))
                    {
                        value.Transmitters.Add(this);
                        // Writes the PropertyID key straight into its backing field, bypassing the
                        // guarded PropertyID setter.
                        this._NetworkID = value.ID;
                    }
                    else
                    {
                        this._NetworkID = default(Nullable<System.Guid>);
                    }
                    this.SendPropertyChanged("Property");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                // Fired before every tracked change so a listening change tracker can record the
                // original values first.
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        private void attach_TransmitterMessages(TransmitterPeriodicState entity)
        {
            this.SendPropertyChanging();
            // Runs when an entity is added to the periodic state set; pointing the child back here
            // keeps both sides of the association consistent.
            entity.Transmitter = this;
        }
        
        private void detach_TransmitterMessages(TransmitterPeriodicState entity)
        {
            this.SendPropertyChanging();
            // Runs on removal from the set and clears the child's link to this transmitter.
            entity.Transmitter = null;
        }
        
        private void attach_TransmitterExceptions(TransmitterMessage entity)
        {
            this.SendPropertyChanging();
            entity.Transmitter = this;
        }
        
        private void detach_TransmitterExceptions(TransmitterMessage entity)
        {
            this.SendPropertyChanging();
            entity.Transmitter = null;
        }
        
        private void attach_CheckinStates(CheckinState entity)
        {
            this.SendPropertyChanging();
            entity.Transmitter = this;
        }
        
        private void detach_CheckinStates(CheckinState entity)
        {
            this.SendPropertyChanging();
            entity.Transmitter = null;
        }

        private void Initialize()
        {
            // Each set gets its attach and detach callbacks, which run whenever items are added to
            // or removed from it.
            this._TransmitterMessages = new EntitySet<TransmitterPeriodicState>(new Action<TransmitterPeriodicState>(this.attach_TransmitterMessages), new Action<TransmitterPeriodicState>(this.detach_TransmitterMessages));
            this._TransmitterExceptions = new EntitySet<TransmitterMessage>(new Action<TransmitterMessage>(this.attach_TransmitterExceptions), new Action<TransmitterMessage>(this.detach_TransmitterExceptions));
            this._CheckinStates = new EntitySet<CheckinState>(new Action<CheckinState>(this.attach_CheckinStates), new Action<CheckinState>(this.detach_CheckinStates));
            // Empty references count as not loaded, so the foreign key setters accept changes
            // until an entity is assigned.
            this._Meter = default(EntityRef<Meter>);
            this._TransmitterModel = default(EntityRef<TransmitterModel>);
            this._Property = default(EntityRef<Property>);
            // Calling OnCreated here means every constructed or deserialized instance gets a new
            // ID and timestamps; deserialized members then overwrite those that are present in the
            // data.
            OnCreated();
        }

        [System.Runtime.Serialization.OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // The data contract serializer does not run the constructor, so without this the
            // EntitySet fields would stay null and the collection getters would fail.
            Initialize();
        }

        [System.Runtime.Serialization.OnSerializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            serializing = true;
        }

        [System.Runtime.Serialization.OnSerialized]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            serializing = false;
        }

        public string FormattedSerialNumberForCurrentType
        {
            get
            {
                // Returns text only when both a Property, which picks the serial number format,
                // and a stored serial exist; a null converted value also gives an empty string,
                // since a nullable with no value formats as empty.
                if (Property != null && !String.IsNullOrEmpty(SerialNumber))
                    return SerialNumberForCurrentType.ToString();

                return string.Empty;
            }
            
            set
            {
                // Without a Property the assignment is ignored; an empty value clears the serial,
                // and text that is not a valid unsigned number makes uint.Parse throw.
                if (Property != null)
                    SerialNumberForCurrentType = string.IsNullOrEmpty(value) ? (uint?) null : uint.Parse(value);
            }
        }

        private uint? SerialNumberForCurrentType
        {
            get
            {
                // Converts SerialNumber using the format chosen by the property's
                // SerialNumberType, passing the model's name looked up in
                // TransmitterModel.ListById, or null when Extensions.IsNullOrEmpty reports no
                // model ID; Property must be non-null.
                return SerialNumberType.GetSerialNumberType(Property.SerialNumberType).SerialNumberToTxId(SerialNumber,
                    Extensions.IsNullOrEmpty(TransmitterModelID) ? null : TransmitterModel.ListById[TransmitterModelID.Value].Name);
            }
            set
            {
                // The reverse conversion: a null value stores an empty serial, otherwise the
                // number is turned back into serial text for the same format and model name.
                SerialNumber = !value.HasValue ? string.Empty : SerialNumberType.GetSerialNumberType(Property.SerialNumberType).TxIdToSerialNumber(value, Extensions.IsNullOrEmpty(TransmitterModelID) ? null : TransmitterModel.ListById[TransmitterModelID.Value].Name);
            }
        }

        #region Methods

        private void OnCreated()
        {
            // Goes through the property setters, but no handlers can be attached yet during
            // construction, so no events reach a listener.
            this.ID = Guid.NewGuid();
            this.Created = DateTime.UtcNow;
            // Modified starts equal to Created, so a new entity counts as modified.
            this.Modified = this.Created;
        }

        #endregion

        #region Synchronize Methods

        public static void Synchronize(Zenvatec.TapWatch.LoggerWare.PgDatabase.Transmitter rdlTransmitter, Transmitter transmitter)
        {
            rdlTransmitter.MeterID = transmitter.MeterID;
            rdlTransmitter.ID = transmitter.ID;
            rdlTransmitter.Location = transmitter.Location;
            // The model key is translated by TransmitterModel.GetRdlId rather than copied, since
            // the two stores use different model IDs.
            rdlTransmitter.TransmitterModelID = TransmitterModel.GetRdlId(transmitter.TransmitterModelID);

            uint serialNumber = 0;

            // Empty, non-numeric or out-of-range serial text all end as 0; for example "12345"
            // parses to 12345, while "abc" or "5000000000" fails TryParse and gives 0.
            if (!String.IsNullOrEmpty(transmitter.SerialNumber))
            {
                if (!uint.TryParse(transmitter.SerialNumber, out serialNumber))
                    serialNumber = 0;
            }
            
            // These two serial values are also sent as 0.
            if (serialNumber == 12255232 || serialNumber == 2684354560) serialNumber = 0;
            
            // The parsed number passes through EntityUtility.UnMaskMarket before it is stored on
            // the PgDatabase side.
            rdlTransmitter.SerialNumber = EntityUtility.UnMaskMarket(serialNumber);
        }

        public void Synchronize(Zenvatec.TapWatch.LoggerWare.PgDatabase.Transmitter transmitter, Guid propertyID)
        {
            // MeterID and PropertyID go through their guarded setters, so this throws if the
            // matching association is already loaded and the incoming key differs.
            this.MeterID = transmitter.MeterID;
            this.ID = transmitter.ID;
            this.PropertyID = propertyID;
            // After a retrieve nothing counts as changed until it is edited again: a publish skips a null Modified.
            this.Modified = null;
            this.Location = transmitter.Location;
            // TransmitterModel.GetId maps the PgDatabase model key back to this side's key, the
            // reverse of GetRdlId above.
            this.TransmitterModelID = TransmitterModel.GetId(transmitter.TransmitterModelID);
            // The numeric serial from the PgDatabase side is stored as its plain decimal text.
            this.SerialNumber = transmitter.SerialNumber.ToString();
        }

        public void Synchronize(Transmitter transmitter)
        {
            // Copies every mapped column except Action, and no associations; the key setters still
            // throw if the source keys differ while the related entities are loaded here.
            this.MeterID = transmitter.MeterID;
            this.ID = transmitter.ID;
            this.PropertyID = transmitter.PropertyID;
            this.Created = transmitter.Created;
            this.CreatedBy = transmitter.CreatedBy;
            this.Modified = transmitter.Modified;
            this.ModifiedBy = transmitter.ModifiedBy;
            this.LastCheckedIn = transmitter.LastCheckedIn;
            this.Location = transmitter.Location;
            this.TransmitterModelID = transmitter.TransmitterModelID;
            this.SerialNumber = transmitter.SerialNumber;
        }

        #endregion
    }
}
