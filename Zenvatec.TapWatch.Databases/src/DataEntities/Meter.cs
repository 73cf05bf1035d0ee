/*
 * Maps one meter row for LINQ to SQL and for DataContract serialization, and raises change
 * notifications from its column and association setters. Each foreign key column is kept in step
 * with its association: once an association is loaded or assigned, its key can only change through
 * it, and the association setters update both sides of the link. Construction, and deserialization
 * before any members are read, stamp a new ID and UTC Created and Modified times. The serializing
 * flag is set between the serialization callbacks and stops the transmitter association from being
 * fetched while the meter is written. The Synchronize overloads copy fields to and from an
 * RdlMeter or another Meter, translating the utility type and meter model keys through those
 * classes' static lookups.
 */
#pragma warning disable 1591

namespace Zenvatec.TapWatch.Databases.DataEntities
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
    using System.Runtime.Serialization;
	using RdlMeter = Zenvatec.TapWatch.LoggerWare.PgDatabase.Meter;
	using WtTransmitter = Zenvatec.TapWatch.Databases.DataEntities.Transmitter;

	[Table(Name="")]
	[DataContract]
	public class Meter : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Every SendPropertyChanging call shares this object, so PropertyChanging listeners
		/// receive an empty property name, not the name of the property that is changing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private System.Guid _ID;
		
		private Nullable<System.DateTime> _Created = default(System.Nullable<System.DateTime>);
		
		private string _CreatedBy;
		
		private Nullable<System.DateTime> _Modified = default(System.Nullable<System.DateTime>);
		
		private string _ModifiedBy;
		
		private Nullable<System.Guid> _UnitID;
		
		private System.Guid _UtilityTypeID;

		private double _InitialMeterCount;

		private Nullable<System.Guid> _MeterModelID;

		private double _CountFactor;
		
		private string _Note;
		
		private string _Location;

		private string _SerialNumber;

		private Nullable<DateTime> _LastCheckedIn;

		private Nullable<Guid> _PropertyID;

		private Nullable<int> _Action;

		private EntityRef<WtTransmitter> _Transmitter;

		private EntityRef<UtilityType> _UtilityType;
		
		private EntityRef<Unit> _Unit;

		private EntityRef<MeterModel> _MeterModel;

		/// <summary>
		/// True only between OnSerializing and OnSerialized; the Transmitter getter reads it so
		/// that writing the entity does not load an unloaded association.
		/// </summary>
		private bool serializing;

		public Meter()
		{
			// Initialize ends in OnCreated, so every new meter already has a fresh ID and
			// timestamps.
			this.Initialize();
		}

		/// <summary>
		/// ID is the primary key and is generated on the client in OnCreated, not by the database.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", IsPrimaryKey=true)]
		public System.Guid ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// This setter and the others below raise events and store the value only when it
				// differs, so assigning the current value does nothing.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}

		/// <summary>
		/// UpdateCheck.Never keeps this audit column out of LINQ to SQL's optimistic concurrency
		/// check, so a different stored value does not make an update fail.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Created", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedBy", UpdateCheck=UpdateCheck.Never)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Modified", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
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

        [DataMember(Order = 5)]
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedBy", UpdateCheck=UpdateCheck.Never)]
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
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnitID", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<System.Guid> UnitID
		{
			get
			{
				return this._UnitID;
			}
			set
			{
				if ((this._UnitID != value))
				{
					// Once the Unit association is loaded or assigned, the key must change through
					// the Unit property, which writes _UnitID directly; setting a different key
					// here throws.
					if (this._Unit.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._UnitID = value;
					this.SendPropertyChanged("UnitID");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UtilityTypeID", UpdateCheck=UpdateCheck.Never)]
		public System.Guid UtilityTypeID
		{
			get
			{
				return this._UtilityTypeID;
			}
			set
			{
				if ((this._UtilityTypeID != value))
				{
					// The same rule as UnitID: after UtilityType is loaded or assigned, only the
					// UtilityType property may change this key.
					if (this._UtilityType.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._UtilityTypeID = value;
					this.SendPropertyChanged("UtilityTypeID");
				}
			}
		}

		/// <summary>
		/// This value maps to InitialMeterReading on the RdlMeter in both Synchronize directions.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InitialMeterCount", UpdateCheck=UpdateCheck.Never)]
		[DataMember(Order=8)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MeterModelID", UpdateCheck=UpdateCheck.Never)]
		[DataMember(Order=9)]
		public System.Nullable<System.Guid> MeterModelID
		{
			get
			{
				return this._MeterModelID;
			}
			set
			{
				if ((this._MeterModelID != value))
				{
					if (this._MeterModel.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._MeterModelID = value;
					this.SendPropertyChanged("MeterModelID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CountFactor", UpdateCheck=UpdateCheck.Never)]
		[DataMember(Order=10)]
		public double CountFactor
		{
			get
			{
				return this._CountFactor;
			}
			set
			{
				if ((this._CountFactor != value))
				{
					this.SendPropertyChanging();
					this._CountFactor = value;
					this.SendPropertyChanged("CountFactor");
				}
			}
		}
		
		/// <summary>
		/// Note, Location, SerialNumber, LastCheckedIn, PropertyID and Action keep the default
		/// update check, so they take part in conflict detection on update.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Note")]
		[DataMember(Order=11)]
		public string Note
		{
			get
			{
				return this._Note;
			}
			set
			{
				if ((this._Note != value))
				{
					this.SendPropertyChanging();
					this._Note = value;
					this.SendPropertyChanged("Note");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=12)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Location", DbType="NVarChar(512)")]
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

		[global::System.Runtime.Serialization.DataMemberAttribute(Order=13)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialNumber")]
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

		[global::System.Runtime.Serialization.DataMemberAttribute(Order=14)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastCheckedIn")]
		public System.Nullable<System.DateTime> LastCheckedIn
		{
			get
			{
				return _LastCheckedIn;
			}
			set
			{
				if (_LastCheckedIn != value)
				{
					this.SendPropertyChanging();
					this._LastCheckedIn = value;
					this.SendPropertyChanged("LastCheckedIn");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute(Order=15)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PropertyID")]
		public global::System.Nullable<Guid> PropertyID
		{
			get
			{
				return this._PropertyID;
			}
			set
			{
				if (this._PropertyID != value)
				{
					this.SendPropertyChanging();
					this._PropertyID = value;
					this.SendPropertyChanged("PropertyID");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute(Order=16)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Action")]
		public global::System.Nullable<int> Action
		{
			get
			{
				return this._Action;
			}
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

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Meter_Transmitter", Storage="_Transmitter", ThisKey="ID", OtherKey="MeterID", IsUnique=true, IsForeignKey=false)]
		[DataMember(Order=17, EmitDefaultValue=false)]
		public WtTransmitter Transmitter
		{
			get
			{
                // During serialization an association that was never loaded or assigned is
                // returned as null, so no transmitter is fetched; because EmitDefaultValue is
                // false, the member is then left out.
                if (serializing && !this._Transmitter.HasLoadedOrAssignedValue)
                    return null;
				return this._Transmitter.Entity;
			}
			set
			{
				WtTransmitter previousValue = this._Transmitter.Entity;
				// The HasLoadedOrAssignedValue test lets a first assignment through even when it
				// equals the current entity, for example null, so the reference becomes marked as
				// assigned.
				if (((previousValue != value) 
							|| (this._Transmitter.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The old transmitter is unlinked in both directions before the new one is
						// linked, so the one-to-one pair never points at two different partners.
						this._Transmitter.Entity = null;
						previousValue.Meter = null;
					}
					this._Transmitter.Entity = value;
					if ((value != null))
					{
						value.Meter = this;
					}
					this.SendPropertyChanged("Transmitter");
				}
			}
		}
		
		/// <summary>
		/// This association has no DataMember, so it is not serialized; Unit and MeterModel are the
		/// same, and only their key columns travel.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="UtilityType_Meter", Storage="_UtilityType", ThisKey="UtilityTypeID", OtherKey="ID", IsForeignKey=true)]
		public UtilityType UtilityType
		{
			get
			{
				return this._UtilityType.Entity;
			}
			set
			{
				UtilityType previousValue = this._UtilityType.Entity;
				if (((previousValue != value) 
							|| (this._UtilityType.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing the entity before Remove matters because Remove runs
						// UtilityType.detach_Meters, which sets this property to null; the entity
						// is already null and marked assigned, so that nested call does nothing.
						this._UtilityType.Entity = null;
						previousValue.Meters.Remove(this);
					}
					this._UtilityType.Entity = value;
					if ((value != null))
					{
						// Add runs attach_Meters, which sets this property back to the same value;
						// the reference is already assigned and equal, so the nested setter does
						// nothing.
						value.Meters.Add(this);
						// The key is written to the field, not the UtilityTypeID property, because
						// that property throws once the association has a value; clearing the
						// association leaves default(Guid), since the column is not nullable.
						this._UtilityTypeID = value.ID;
					}
					else
					{
						this._UtilityTypeID = default(System.Guid);
					}
					this.SendPropertyChanged("UtilityType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Unit_Meter", Storage="_Unit", ThisKey="UnitID", OtherKey="ID", IsForeignKey=true)]
		public Unit Unit
		{
			get
			{
				return this._Unit.Entity;
			}
			set
			{
				Unit previousValue = this._Unit.Entity;
				// Unit and MeterModel follow the same steps as UtilityType, except that clearing
				// them sets their nullable key to null.
				if (((previousValue != value) 
							|| (this._Unit.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Unit.Entity = null;
						previousValue.Meters.Remove(this);
					}
					this._Unit.Entity = value;
					if ((value != null))
					{
						value.Meters.Add(this);
						this._UnitID = value.ID;
					}
					else
					{
						this._UnitID = default(Nullable<System.Guid>);
					}
					this.SendPropertyChanged("Unit");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MeterModel_Meter", Storage="_MeterModel", ThisKey="MeterModelID", OtherKey="ID", IsForeignKey=true)]
		public MeterModel MeterModel
		{
			get
			{
				return this._MeterModel.Entity;
			}
			set
			{
				MeterModel previousValue = this._MeterModel.Entity;
				if (((previousValue != value) 
							|| (this._MeterModel.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MeterModel.Entity = null;
						previousValue.Meters.Remove(this);
					}
					this._MeterModel.Entity = value;
					if ((value != null))
					{
						value.Meters.Add(this);
						this._MeterModelID = value.ID;
					}
					else
					{
						this._MeterModelID = default(Nullable<System.Guid>);
					}
					this.SendPropertyChanged("MeterModel");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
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
		
		private void Initialize()
		{
			// Every association starts unloaded and unassigned, which the foreign key setters
			// depend on to allow key changes before any association is touched.
			this._Transmitter = default(EntityRef<WtTransmitter>);
			this._UtilityType = default(EntityRef<UtilityType>);
			this._Unit = default(EntityRef<Unit>);
			this._MeterModel = default(EntityRef<MeterModel>);
            OnCreated();
		}        

        [OnDeserializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // DataContractSerializer does not run the constructor, so this resets the associations
            // and runs OnCreated; the values read from the stream then overwrite the fresh ID and
            // timestamps.
            this.Initialize();
        }

        [OnSerializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            this.serializing = true;
        }

        [OnSerialized()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            this.serializing = false;
        }  

        private void OnCreated()
        {
            ID = Guid.NewGuid();
            Created = DateTime.UtcNow;
            // Modified starts equal to Created, so a new meter counts as modified; the retrieve
            // overload of Synchronize clears it instead.
            Modified = Created;
        }

        /// <summary>
        /// Copies this meter's columns onto the RdlMeter under the same ID; Created, Modified,
        /// PropertyID, LastCheckedIn and Action are not carried over.
        /// </summary>
        public static void Synchronize(RdlMeter rdlMeter, Meter meter)
        {
            // UnitID must have a value, because .Value throws InvalidOperationException on null.
            rdlMeter.UnitID = meter.UnitID.Value;
            rdlMeter.ID = meter.ID;
            rdlMeter.CountFactor = meter.CountFactor;
            rdlMeter.InitialMeterReading = meter.InitialMeterCount;
            rdlMeter.Location = meter.Location;
            rdlMeter.MeterModelID = MeterModel.GetRdlId(meter.MeterModelID);
            rdlMeter.Note = meter.Note;
            rdlMeter.SerialNumber = meter.SerialNumber;
            // UtilityType.GetRdlId gives UtilityType.DefaultRdlId for a key it cannot map, or when
            // LoadList has not filled the tables.
            rdlMeter.UtilityTypeID = UtilityType.GetRdlId(meter.UtilityTypeID);
        }

        /// <summary>
        /// Fills this meter from an RdlMeter and attaches it to the given property ID. UnitID,
        /// MeterModelID and UtilityTypeID are set through their properties, so the call throws
        /// ForeignKeyReferenceAlreadyHasValueException if a matching association is already loaded
        /// or assigned and the key differs.
        /// </summary>
        public void Synchronize(RdlMeter meter, Guid propertyID)
        {
            UnitID = meter.UnitID;
            ID = meter.ID;
            PropertyID = propertyID;
            // After a retrieve nothing counts as changed until it is edited again: a publish skips a null Modified.
            Modified = null;
            CountFactor = meter.CountFactor;
            InitialMeterCount = meter.InitialMeterReading;
            Location = meter.Location;
            MeterModelID = MeterModel.GetId(meter.MeterModelID);
            Note = meter.Note;
            SerialNumber = meter.SerialNumber;
            // GetId returns either the matching type's ID or the one stored under DefaultRdlId, so
            // .Value never sees null, though LoadList must have run first.
            UtilityTypeID = UtilityType.GetId(meter.UtilityTypeID).Value;
        }

        /// <summary>
        /// Copies every column from another Meter, audit fields included, except Action;
        /// associations are not copied, and the same foreign key rule applies to the three key
        /// properties.
        /// </summary>
        public void Synchronize(Meter meter)
        {
            UnitID = meter.UnitID;
            ID = meter.ID;
            PropertyID = meter.PropertyID;
            Created = meter.Created;
            CreatedBy = meter.CreatedBy;
            Modified = meter.Modified;
            ModifiedBy = meter.ModifiedBy;
            CountFactor = meter.CountFactor;
            InitialMeterCount = meter.InitialMeterCount;
            LastCheckedIn = meter.LastCheckedIn;
            Location = meter.Location;
            MeterModelID = meter.MeterModelID;
            Note = meter.Note;
            SerialNumber = meter.SerialNumber;
            UtilityTypeID = meter.UtilityTypeID;
        }
	}
}
#pragma warning restore 1591
