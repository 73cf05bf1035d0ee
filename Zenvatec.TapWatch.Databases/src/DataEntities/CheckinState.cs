/*
 * Maps one check-in record both to a LINQ to SQL table and to a data contract: device flags, radio
 * readings, timestamps and optional links to a Transmitter and a Repeater. Every property setter
 * acts only on a real change and raises PropertyChanging before the write and PropertyChanged
 * after it, so a change tracker can capture the old state first. The two association properties
 * keep the foreign-key IDs and the parents' CheckinStates collections in step with each other. The
 * constructor and OnDeserializing both run Initialize, which resets the references and stamps a
 * fresh ID and creation times.
 */
#pragma warning disable 1591

namespace Zenvatec.TapWatch.Databases.DataEntities
{
	using System;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Runtime.Serialization;

	/// <summary>
	/// The latest check-in of a transmitter, a repeater or a gateway port of a property.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	[DataContract()]
	public class CheckinState : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One instance is shared by all CheckinState objects and reused for every PropertyChanging
		/// event, so no arguments object is allocated per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private System.Guid _ID;

		private System.Nullable<System.Guid> _PropertyID;

		private System.Nullable<System.Guid> _TransmitterID;

		private System.Nullable<System.Guid> _RepeaterID;

		private System.Nullable<System.Guid> _NetworkModelID;

		private System.Nullable<System.DateTime> _Created;

		private System.Nullable<System.DateTime> _Modified;

		private uint _DeviceUID;

		private System.Nullable<int> _GatewayPort;

		private System.Nullable<int> _Count;

		/// <summary>
		/// OnCreated does not set this field, so a new instance holds DateTime.MinValue until a
		/// value is assigned.
		/// </summary>
		private System.DateTime _Received;

		private bool _IsBatteryLow;

		private bool _IsInactive;

		private bool _IsReset;

		private bool _IsTamper;

		private bool _HadExceptionDuringPeriod;

		private System.Nullable<bool> _IsJammed;

		private System.Nullable<bool> _IsNoAC;

		private System.Nullable<bool> _IsRapid;

		private System.Nullable<bool> _IsAsleep;

		private System.Nullable<int> _HopCount;

		private System.Nullable<long> _FirstHopUID;

		private System.Nullable<long> _RFSignalLevel;

		private System.Nullable<long> _RFSignalMargin;

		/// <summary>
		/// EntityRef is a struct, and its default value counts as neither loaded nor assigned; the
		/// ID setters below test exactly that state.
		/// </summary>
		private EntityRef<Transmitter> _Transmitter;

		private EntityRef<Repeater> _Repeater;

		public CheckinState()
		{
			this.Initialize();
		}

		/// <summary>
		/// No UpdateCheck is given here or on most columns, so LINQ to SQL's default applies and
		/// these columns take part in the optimistic-concurrency WHERE clause on update; only
		/// Created and Modified opt out.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", IsPrimaryKey=true)]
		[DataMember(Order=1)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PropertyID")]
		[DataMember(Order=2)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TransmitterID")]
		[DataMember(Order=3)]
		public System.Nullable<System.Guid> TransmitterID
		{
			get
			{
				return this._TransmitterID;
			}
			set
			{
				if ((this._TransmitterID != value))
				{
					// Once the Transmitter object has been loaded or assigned, the ID can no
					// longer be changed on its own and this throws. Change the link through the
					// Transmitter property instead, which updates the reference and the ID
					// together.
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepeaterID")]
		[DataMember(Order=4)]
		public System.Nullable<System.Guid> RepeaterID
		{
			get
			{
				return this._RepeaterID;
			}
			set
			{
				if ((this._RepeaterID != value))
				{
					// Same guard as TransmitterID: after the Repeater reference is loaded or
					// assigned, change the link through the Repeater property.
					if (this._Repeater.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._RepeaterID = value;
					this.SendPropertyChanged("RepeaterID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NetworkModelID")]
		[DataMember(Order=5)]
		public System.Nullable<System.Guid> NetworkModelID
		{
			get
			{
				return this._NetworkModelID;
			}
			set
			{
				if ((this._NetworkModelID != value))
				{
					this.SendPropertyChanging();
					this._NetworkModelID = value;
					this.SendPropertyChanged("NetworkModelID");
				}
			}
		}

		/// <summary>
		/// UpdateCheck.Never keeps Created and Modified out of the concurrency check, so a
		/// differing timestamp never causes a change conflict.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Created", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
		[DataMember(Order=6)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Modified", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
		[DataMember(Order=7)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeviceUID")]
		[DataMember(Order=8)]
		public uint DeviceUID
		{
			get
			{
				return this._DeviceUID;
			}
			set
			{
				if ((this._DeviceUID != value))
				{
					this.SendPropertyChanging();
					this._DeviceUID = value;
					this.SendPropertyChanged("DeviceUID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GatewayPort")]
		[DataMember(Order=9)]
		public System.Nullable<int> GatewayPort
		{
			get
			{
				return this._GatewayPort;
			}
			set
			{
				if ((this._GatewayPort != value))
				{
					this.SendPropertyChanging();
					this._GatewayPort = value;
					this.SendPropertyChanged("GatewayPort");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Count")]
		[DataMember(Order=10)]
		public System.Nullable<int> Count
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Received")]
		[DataMember(Order=11)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsBatteryLow")]
		[DataMember(Order=12)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsInactive")]
		[DataMember(Order=13)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsReset")]
		[DataMember(Order=14)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsTamper")]
		[DataMember(Order=15)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HadExceptionDuringPeriod")]
		[DataMember(Order=16)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsJammed")]
		[DataMember(Order=17)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsNoAC")]
		[DataMember(Order=18)]
		public System.Nullable<bool> IsNoAC
		{
			get
			{
				return this._IsNoAC;
			}
			set
			{
				if ((this._IsNoAC != value))
				{
					this.SendPropertyChanging();
					this._IsNoAC = value;
					this.SendPropertyChanged("IsNoAC");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsRapid")]
		[DataMember(Order=19)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsAsleep")]
		[DataMember(Order=20)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HopCount")]
		[DataMember(Order=21)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FirstHopUID")]
		[DataMember(Order=22)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RFSignalLevel")]
		[DataMember(Order=23)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RFSignalMargin")]
		[DataMember(Order=24)]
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

		/// <summary>
		/// Not a DataMember, so serialization carries only TransmitterID. A deserialized instance
		/// starts with an empty reference, because OnDeserializing resets it.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Transmitter_CheckinState", Storage="_Transmitter", ThisKey="TransmitterID", OtherKey="ID", IsForeignKey=true)]
		public Transmitter Transmitter
		{
			get
			{
				return this._Transmitter.Entity;
			}
			set
			{
				Transmitter previousValue = this._Transmitter.Entity;
				// The second test lets the body run even when the value is unchanged, provided the
				// reference has never been loaded. For example, assigning null to a fresh instance
				// still marks the reference as assigned and clears TransmitterID.
				if (((previousValue != value) 
							|| (this._Transmitter.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove. Any path from the collection
						// back into this setter then finds no previous value and does not remove
						// again.
						this._Transmitter.Entity = null;
						previousValue.CheckinStates.Remove(this);
					}
					this._Transmitter.Entity = value;
					if ((value != null))
					{
						// Adding to the new parent's collection keeps the reverse side of the
						// association consistent with this reference.
						value.CheckinStates.Add(this);
						// Writes the field and not the TransmitterID property. The property's
						// guard would throw now that the reference is assigned, and no separate
						// TransmitterID change event is raised.
						this._TransmitterID = value.ID;
					}
					else
					{
						// Detaching with null also clears the foreign key, so the row is saved
						// with no transmitter.
						this._TransmitterID = default(System.Nullable<System.Guid>);
					}
					this.SendPropertyChanged("Transmitter");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Repeater_CheckinState", Storage="_Repeater", ThisKey="RepeaterID", OtherKey="ID", IsForeignKey=true)]
		public Repeater Repeater
		{
			get
			{
				return this._Repeater.Entity;
			}
			set
			{
				// Mirrors the Transmitter setter: clear the old link, remove from its
				// CheckinStates, add to the new parent's, then write the RepeaterID field
				// directly.
				Repeater previousValue = this._Repeater.Entity;
				if (((previousValue != value) 
							|| (this._Repeater.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Repeater.Entity = null;
						previousValue.CheckinStates.Remove(this);
					}
					this._Repeater.Entity = value;
					if ((value != null))
					{
						value.CheckinStates.Add(this);
						this._RepeaterID = value.ID;
					}
					else
					{
						this._RepeaterID = default(System.Nullable<System.Guid>);
					}
					this.SendPropertyChanged("Repeater");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Must run before a field is written, so listeners such as the LINQ to SQL change tracker
		/// see the entity while it still holds its old values.
		/// </summary>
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

		/// <summary>
		/// Needed on both construction paths because the data-contract serializer skips the
		/// constructor. It leaves both associations unloaded, so the ID setters accept values, and
		/// then stamps the defaults.
		/// </summary>
		private void Initialize()
		{
			this._Transmitter = default(EntityRef<Transmitter>);
			this._Repeater = default(EntityRef<Repeater>);
			OnCreated();
		}

		/// <summary>
		/// Runs before any member is read. The fresh ID and timestamps from OnCreated are therefore
		/// overwritten by serialized members 1, 6 and 7 when they are present, and kept when they
		/// are absent.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing()]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}

		/// <summary>
		/// Each value goes through its setter, so change events fire, though nothing has subscribed
		/// yet during construction.
		/// </summary>
		private void OnCreated()
		{
			ID = Guid.NewGuid();
			Created = DateTime.UtcNow;
			// Copies Created instead of reading the clock again, so a new record starts with
			// Created and Modified exactly equal.
			Modified = Created;
		}
	}
}
#pragma warning restore 1591
