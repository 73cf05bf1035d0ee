/*
 * Maps a repeater row for LINQ to SQL and DataContract serialization, and converts it to and from
 * the LoggerWare record DB.Repeater. A new instance, and one about to be deserialized, gets a
 * fresh Guid ID, Created and Modified set to one UTC time, and the NetworkModelID that
 * NetworkModel.GetId gives for DefaultNetworkModelIndex; members read from the stream then
 * overwrite these. Property setters raise PropertyChanging before and PropertyChanged after a
 * write, only when the value differs. The Property reference and the PropertyID column share one
 * field, and the RepeaterMessages and CheckinStates sets keep each child's Repeater reference in
 * step through their callbacks. Three Synchronize overloads copy fields to a DB.Repeater, from a
 * DB.Repeater, or from another Repeater.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;
using Zenvatec;
using Zenvatec.TapWatch.LoggerWare.PgDatabase;
using DB = Zenvatec.TapWatch.LoggerWare.PgDatabase;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
    [Table(Name = "")]
	[DataContract]
    public class Repeater : INotifyPropertyChanging, INotifyPropertyChanged, IRFDevice
    {
        /// <summary>
        /// Shared by every instance, so each PropertyChanging event carries an empty property name.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		/// <summary>
		/// Public and writable, so changing it changes the NetworkModelID that OnCreated gives to
		/// repeaters created afterwards.
		/// </summary>
		public static short DefaultNetworkModelIndex = 5;
		
		private System.Guid _ID;
		
		/// <summary>
		/// This null start value is replaced by OnCreated during construction.
		/// </summary>
		private DateTime? _Created = null;
		
		private string _CreatedBy;
		
		private DateTime? _Modified = null;
		
		private string _ModifiedBy;
		
		/// <summary>
		/// Backs both PropertyID and the Property reference; the Property setter writes it
		/// directly.
		/// </summary>
		private System.Nullable<System.Guid> _NetworkID;
		
		private string _Comments;
		
		private string _Location;
		
		private string _SerialNumber;
		
		private System.Nullable<System.DateTime> _Manufactured;
		
		private System.Nullable<System.DateTime> _LastCheckedIn;
		
		private string _Manufacturer;
		
		private System.Nullable<int> _LoggerwareNetworkModelID;

		private System.Nullable<int> _Action;
		
		private System.Nullable<System.Guid> _NetworkModelID;
		
		private EntitySet<RepeaterMessage> _RepeaterMessages;
		
		private EntitySet<CheckinState> _CheckinStates;
		
		private EntityRef<Property> _Property;
		
		private bool serializing;
		
		public Repeater()
		{
			Initialize();
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this column and the ones through Comments out of the optimistic
		/// concurrency check LINQ to SQL makes on update; from Location on, the columns keep the
		/// default check.
		/// </summary>
		[DataMember(Order=1)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true, UpdateCheck=UpdateCheck.Never)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Created", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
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
		
		[DataMember(Order=4)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Modified", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedBy", UpdateCheck=UpdateCheck.Never)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NetworkID", UpdateCheck=UpdateCheck.Never)]
		[DataMember(Order=6)]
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
					// Once the Property reference is loaded or assigned, PropertyID can change
					// only through Property and this throws; assigning the ID it already holds
					// passes because of the equality check above.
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
		
		[DataMember(Order=7)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Comments", UpdateCheck=UpdateCheck.Never)]
		public string Comments
		{
			get
			{
				return this._Comments;
			}
			set
			{
				if ((this._Comments != value))
				{
					this.SendPropertyChanging();
					this._Comments = value;
					this.SendPropertyChanged("Comments");
				}
			}
		}
		
		/// <summary>
		/// Stored as NVarChar(512).
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Location", DbType="NVarChar(512)")]
		[DataMember(Order=8)]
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
		
		[DataMember(Order=9)]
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
		
		[DataMember(Order=10)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Manufactured")]
		public System.Nullable<System.DateTime> Manufactured
		{
			get
			{
				return this._Manufactured;
			}
			set
			{
				if ((this._Manufactured != value))
				{
					this.SendPropertyChanging();
					this._Manufactured = value;
					this.SendPropertyChanged("Manufactured");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastCheckedIn")]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Manufacturer")]
		[DataMember(Order=12)]
		public string Manufacturer
		{
			get
			{
				return this._Manufacturer;
			}
			set
			{
				if ((this._Manufacturer != value))
				{
					this.SendPropertyChanging();
					this._Manufacturer = value;
					this.SendPropertyChanged("Manufacturer");
				}
			}
		}
		
		[DataMember(Order=13)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LoggerwareNetworkModelID")]
		public System.Nullable<int> LoggerWareNetworkModelIndex
		{
			get
			{
				return this._LoggerwareNetworkModelID;
			}
			set
			{
				if ((this._LoggerwareNetworkModelID != value))
				{
					this.SendPropertyChanging();
					this._LoggerwareNetworkModelID = value;
					this.SendPropertyChanged("LoggerWareNetworkModelIndex");
				}
			}
		}

        [DataMember(Order = 14)]
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Action")]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NetworkModelID")]
		[DataMember(Order=15)]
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
		/// Like the other set below, this one is created in Initialize with callbacks that set or
		/// clear each child's Repeater.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Repeater_RepeaterMessage", Storage="_RepeaterMessages", ThisKey="ID", OtherKey="RepeaterID")]
		[DataMember(Order=16, EmitDefaultValue=false)]
		public EntitySet<RepeaterMessage> RepeaterMessages
		{
			get
			{
				// While serializing, an unloaded set is reported as null, and
				// EmitDefaultValue=false then leaves the member out instead of enumerating the
				// set.
				if ((this.serializing && (this._RepeaterMessages.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._RepeaterMessages;
			}
			set
			{
				// Assign replaces the contents, running detach_RepeaterMessages for removed
				// messages and attach_RepeaterMessages for added ones.
				this._RepeaterMessages.Assign(value);
			}
		}
		
		[DataMember(Order=17, EmitDefaultValue=false)]
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Repeater_CheckinState", Storage="_CheckinStates", ThisKey="ID", OtherKey="RepeaterID")]
		public EntitySet<CheckinState> CheckinStates
		{
			get
			{
				if ((this.serializing && (this._CheckinStates.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._CheckinStates;
			}
			set
			{
				this._CheckinStates.Assign(value);
			}
		}
		
		/// <summary>
		/// Has no DataMember, so serialization leaves the reference out and only PropertyID is
		/// written.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Property_Repeater", Storage="_Property", ThisKey="PropertyID", OtherKey="ID", IsForeignKey=true)]
		public Property Property
		{
			get
			{
				return this._Property.Entity;
			}
			set
			{
				Property previousValue = this._Property.Entity;
				// Runs on a real change, and also on any assignment while the reference is still
				// unloaded, even null to null, which marks it assigned and from then on blocks the
				// PropertyID setter.
				if (((previousValue != value) 
							|| (this._Property.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing the reference before Remove means that if the old Property's
						// collection handler sets this Property to null, that call sees no change
						// and returns.
						this._Property.Entity = null;
						previousValue.Repeaters.Remove(this);
					}
					this._Property.Entity = value;
					if ((value != null))
					{
						value.Repeaters.Add(this);
						// Written to the field directly because the PropertyID setter would now
						// throw; assigning a Property whose ID is g sets PropertyID to g without a
						// separate PropertyID event.
						this._NetworkID = value.ID;
					}
					else
					{
						// Clearing the reference clears PropertyID as well.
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
			// Copying the delegate to a local lets the null check and the call use the same
			// handler list even if a subscriber is removed in between.
			PropertyChangingEventHandler handler = this.PropertyChanging;
			if ((handler != null))
			{
				handler(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null))
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Raising PropertyChanging before pointing the message at this repeater marks this object
		/// as changing first.
		/// </summary>
		private void attach_RepeaterMessages(RepeaterMessage entity)
		{
			this.SendPropertyChanging();
			entity.Repeater = this;
		}
		
		/// <summary>
		/// Clearing the child's Repeater keeps both ends of the association in agreement after
		/// removal.
		/// </summary>
		private void detach_RepeaterMessages(RepeaterMessage entity)
		{
			this.SendPropertyChanging();
			entity.Repeater = null;
		}
		
		private void attach_CheckinStates(CheckinState entity)
		{
			this.SendPropertyChanging();
			entity.Repeater = this;
		}
		
		private void detach_CheckinStates(CheckinState entity)
		{
			this.SendPropertyChanging();
			entity.Repeater = null;
		}
		
		/// <summary>
		/// Runs from the constructor and from OnDeserializing; it creates the sets, resets the
		/// reference and then calls OnCreated, so both paths get a new ID and timestamps before any
		/// other member is set.
		/// </summary>
		private void Initialize()
		{
			this._RepeaterMessages = new EntitySet<RepeaterMessage>(new Action<RepeaterMessage>(this.attach_RepeaterMessages), new Action<RepeaterMessage>(this.detach_RepeaterMessages));
			this._CheckinStates = new EntitySet<CheckinState>(new Action<CheckinState>(this.attach_CheckinStates), new Action<CheckinState>(this.detach_CheckinStates));
			this._Property = default(EntityRef<Property>);
			this.OnCreated();
		}

		[System.Runtime.Serialization.OnDeserializing()]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
		{
			this.Initialize();
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[global::System.Runtime.Serialization.OnSerializing]
		public void OnSerializing(System.Runtime.Serialization.StreamingContext context)
		{
			this.serializing = true;
		}

		[OnSerialized]
		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnSerialized(StreamingContext context)
		{
			this.serializing = false;
		}

		/// <summary>
		/// Sets values through the setters on a freshly made object, which has no subscribers yet,
		/// so no events reach a listener.
		/// </summary>
		private void OnCreated()
		{
			this.ID = Guid.NewGuid();
			
			this.Created = DateTime.UtcNow;
			
			// Modified copies Created, so a new repeater starts with both times equal.
			this.Modified = this.Created;
			
			// The result depends on the state of NetworkModel's lookup when the repeater is
			// created.
			this.NetworkModelID = NetworkModel.GetId(DefaultNetworkModelIndex);
		}

        /// <summary>
        /// Copies this entity's fields onto a LoggerWare record; NetworkModelID is turned from a
        /// Guid into that record's short index through NetworkModel.GetRdlId.
        /// </summary>
        public static void Synchronize(DB.Repeater rdlRepeater, Repeater repeater)
        {
            rdlRepeater.Comments = repeater.Comments;
            rdlRepeater.ID = repeater.ID;
            rdlRepeater.Location = repeater.Location;
            int serialNumber = 0;
            // A null or empty SerialNumber writes 0 and a numeric one its value, so "00123"
            // becomes 123; text that Int32.TryParse rejects, such as "12A", leaves
            // rdlRepeater.SerialNumber as it was.
            if (String.IsNullOrEmpty(repeater.SerialNumber)) rdlRepeater.SerialNumber = 0;
            else if (Int32.TryParse(repeater.SerialNumber, out serialNumber))
                rdlRepeater.SerialNumber =
                    !String.IsNullOrEmpty(repeater.SerialNumber) ? serialNumber : 0;
            rdlRepeater.NetworkModelID = NetworkModel.GetRdlId(repeater.NetworkModelID);
        }

		/// <summary>
		/// Pulls a LoggerWare record into this entity under propertyID; because the PropertyID
		/// setter throws once the Property reference has a value, call this before that reference
		/// is loaded or assigned, unless the ID is unchanged.
		/// </summary>
		public void Synchronize(DB.Repeater repeater, Guid propertyID)
		{
			this.Comments = repeater.Comments;
			this.ID = repeater.ID;
			this.Location = repeater.Location;
			// After a retrieve nothing counts as changed until it is edited again: a publish skips a null Modified.
			this.Modified = null;
			this.PropertyID = propertyID;
			// The number comes back as text, so a serial stored as 123 becomes "123" and any
			// leading zeros from an earlier value are lost.
			this.SerialNumber = repeater.SerialNumber.ToString();
			// NetworkModel.GetId turns the record's short index back into a Guid.
			this.NetworkModelID = NetworkModel.GetId(repeater.NetworkModelID);
		}
		
		/// <summary>
		/// Copies from another Repeater through the setters, so each changed field raises its
		/// events; LoggerWareNetworkModelIndex, Action and both association sets are not copied and
		/// keep this object's values.
		/// </summary>
		public void Synchronize(Repeater repeater)
		{
			this.Comments = repeater.Comments;
			this.Created = repeater.Created;
			this.CreatedBy = repeater.CreatedBy;
			this.ID = repeater.ID;
			this.LastCheckedIn = repeater.LastCheckedIn;
			this.Location = repeater.Location;
			this.Manufactured = repeater.Manufactured;
			this.Manufacturer = repeater.Manufacturer;
			this.Modified = repeater.Modified;
			this.ModifiedBy = repeater.ModifiedBy;
			// Throws if this object's Property reference already has a value and the IDs differ.
			this.PropertyID = repeater.PropertyID;
			this.SerialNumber = repeater.SerialNumber;
			this.NetworkModelID = repeater.NetworkModelID;
		}
	}
}
