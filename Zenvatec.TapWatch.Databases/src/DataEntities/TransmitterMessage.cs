/*
 * Maps one transmitter report row, with flags for low battery, inactivity, tamper and reset and
 * the time it was received, and ties it to its Transmitter through TransmitterID. Scalar setters
 * act only on a changed value, raising PropertyChanging before the write and PropertyChanged
 * after. The Transmitter property and TransmitterID are kept in step: assigning Transmitter moves
 * this message between transmitters' TransmitterMessages sets and copies the ID, while
 * TransmitterID may be set directly only while no Transmitter has been loaded or assigned.
 * Construction and deserialization both go through Initialize, which empties the reference and
 * gives the message a new ID.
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
	/// An exception message (tamper, battery, inactive, reset) received from a transmitter.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	[DataContract()]
	public class TransmitterMessage : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private System.Guid _ID;

		private System.Guid _TransmitterID;

		private bool _IsBatteryLow;

		private bool _IsInactive;

		private bool _IsNoLongerInactive;

		private bool _IsTamper;

		private bool _IsNoLongerTamper;

		private bool _IsReset;

		private System.DateTime _Received;

		/// <summary>
		/// Holds the loaded or assigned Transmitter; it is not a data member, so serialization
		/// carries only TransmitterID.
		/// </summary>
		private EntityRef<Transmitter> _Transmitter;

		public TransmitterMessage()
		{
			this.Initialize();
		}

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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TransmitterID")]
		[DataMember(Order=2)]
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
					// Once the reference holds a Transmitter, changing the ID alone would point
					// the row at a different transmitter than the object; it throws instead, so
					// relink the message through the Transmitter property.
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsBatteryLow")]
		[DataMember(Order=3)]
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
		[DataMember(Order=4)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsNoLongerInactive")]
		[DataMember(Order=5)]
		public bool IsNoLongerInactive
		{
			get
			{
				return this._IsNoLongerInactive;
			}
			set
			{
				if ((this._IsNoLongerInactive != value))
				{
					this.SendPropertyChanging();
					this._IsNoLongerInactive = value;
					this.SendPropertyChanged("IsNoLongerInactive");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsTamper")]
		[DataMember(Order=6)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsNoLongerTamper")]
		[DataMember(Order=7)]
		public bool IsNoLongerTamper
		{
			get
			{
				return this._IsNoLongerTamper;
			}
			set
			{
				if ((this._IsNoLongerTamper != value))
				{
					this.SendPropertyChanging();
					this._IsNoLongerTamper = value;
					this.SendPropertyChanged("IsNoLongerTamper");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsReset")]
		[DataMember(Order=8)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Received")]
		[DataMember(Order=9)]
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

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Transmitter_TransmitterMessage", Storage="_Transmitter", ThisKey="TransmitterID", OtherKey="ID", IsForeignKey=true)]
		public Transmitter Transmitter
		{
			get
			{
				return this._Transmitter.Entity;
			}
			set
			{
				Transmitter previousValue = this._Transmitter.Entity;
				// Runs for a different transmitter, or for the first assignment even of the same
				// value: a new message set to null passes because nothing has been assigned yet,
				// and it ends with TransmitterID at the default Guid.
				if (((previousValue != value) 
							|| (this._Transmitter.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove so that a callback which sets
						// Transmitter to null finds no previous value and, with the reference now
						// counting as assigned, fails the test above and does nothing.
						this._Transmitter.Entity = null;
						previousValue.TransmitterMessages.Remove(this);
					}
					this._Transmitter.Entity = value;
					if ((value != null))
					{
						value.TransmitterMessages.Add(this);
						// The key is written to the field rather than through TransmitterID, which
						// skips that setter's throw and raises only the Transmitter change events.
						this._TransmitterID = value.ID;
					}
					else
					{
						this._TransmitterID = default(System.Guid);
					}
					this.SendPropertyChanged("Transmitter");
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
			// An empty EntityRef has no loaded or assigned value, so TransmitterID can be set
			// freely until Transmitter is assigned.
			this._Transmitter = default(EntityRef<Transmitter>);
			OnCreated();
		}

		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing()]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}

		private void OnCreated()
		{
			// Each new message gets a fresh key; during deserialization this runs first and the
			// serialized ID then overwrites it, since ID is a data member.
			ID = Guid.NewGuid();
		}
	}
}
#pragma warning restore 1591
