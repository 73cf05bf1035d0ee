/*
 * Maps one run of an appointment for LINQ to SQL and DataContract use. A row holds the due and
 * actual times, status and error text, a sort order and audit stamps, tied to a property and an
 * appointment by foreign keys. Setters raise change events only on a real change. The Property
 * association keeps both sides in step: it adds this event to the property's AppointmentEvents and
 * copies the property's ID into PropertyID. Appointment is read through AppointmentID.
 * Construction sets no ID or stamps, so a new event keeps Guid.Empty as its key until the caller
 * sets one.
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
	/// One run of a scheduler appointment for one property: when it was due, when it ran, its status.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	[DataContract()]
	public class AppointmentEvent : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance whose property name is empty, so PropertyChanging never names the
		/// member that changes.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private System.Guid _ID;

		private System.Nullable<System.DateTime> _Created;

		private string _CreatedBy;

		private System.Nullable<System.DateTime> _Modified;

		private string _ModifiedBy;

		private System.DateTime _Start;

		private System.Nullable<System.DateTime> _End;

		private System.Guid _AppointmentID;

		private string _Status;

		private System.Nullable<System.DateTime> _ActualStart;

		private System.Guid _PropertyID;

		private int _SortOrder;

		private string _Error;

		/// <summary>
		/// Holds the loaded or assigned property; once it has a value, PropertyID can no longer be
		/// set directly.
		/// </summary>
		private EntityRef<Property> _Property;

		/// <summary>
		/// Loaded through AppointmentID; no setter writes this reference.
		/// </summary>
		private EntityRef<Appointment> _Appointment;

		public AppointmentEvent()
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

		/// <summary>
		/// UpdateCheck.Never keeps this stamp out of the optimistic concurrency check that LINQ to
		/// SQL runs when it updates the row.
		/// </summary>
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedBy")]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedBy")]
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

		/// <summary>
		/// Not nullable, so a new event holds DateTime.MinValue here until the caller sets it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Start")]
		[DataMember(Order=6)]
		public System.DateTime Start
		{
			get
			{
				return this._Start;
			}
			set
			{
				if ((this._Start != value))
				{
					this.SendPropertyChanging();
					this._Start = value;
					this.SendPropertyChanged("Start");
				}
			}
		}

		/// <summary>
		/// Nullable, unlike Start, so a run can be stored with no end time.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_End")]
		[DataMember(Order=7)]
		public System.Nullable<System.DateTime> End
		{
			get
			{
				return this._End;
			}
			set
			{
				if ((this._End != value))
				{
					this.SendPropertyChanging();
					this._End = value;
					this.SendPropertyChanged("End");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AppointmentID")]
		[DataMember(Order=8)]
		public System.Guid AppointmentID
		{
			get
			{
				return this._AppointmentID;
			}
			set
			{
				if ((this._AppointmentID != value))
				{
					this.SendPropertyChanging();
					this._AppointmentID = value;
					this.SendPropertyChanged("AppointmentID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status")]
		[DataMember(Order=9)]
		public string Status
		{
			get
			{
				return this._Status;
			}
			set
			{
				if ((this._Status != value))
				{
					this.SendPropertyChanging();
					this._Status = value;
					this.SendPropertyChanged("Status");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActualStart")]
		[DataMember(Order=10)]
		public System.Nullable<System.DateTime> ActualStart
		{
			get
			{
				return this._ActualStart;
			}
			set
			{
				if ((this._ActualStart != value))
				{
					this.SendPropertyChanging();
					this._ActualStart = value;
					this.SendPropertyChanged("ActualStart");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PropertyID")]
		[DataMember(Order=11)]
		public System.Guid PropertyID
		{
			get
			{
				return this._PropertyID;
			}
			set
			{
				if ((this._PropertyID != value))
				{
					// Once the Property reference is loaded or assigned, the key must change
					// through Property; a direct set throws so that key and reference cannot
					// disagree. Setting the same value passes, because the equality test comes
					// first.
					if (this._Property.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._PropertyID = value;
					this.SendPropertyChanged("PropertyID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SortOrder")]
		[DataMember(Order=12)]
		public int SortOrder
		{
			get
			{
				return this._SortOrder;
			}
			set
			{
				if ((this._SortOrder != value))
				{
					this.SendPropertyChanging();
					this._SortOrder = value;
					this.SendPropertyChanged("SortOrder");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Error")]
		[DataMember(Order=13)]
		public string Error
		{
			get
			{
				return this._Error;
			}
			set
			{
				if ((this._Error != value))
				{
					this.SendPropertyChanging();
					this._Error = value;
					this.SendPropertyChanged("Error");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Property_AppointmentEvent", Storage="_Property", ThisKey="PropertyID", OtherKey="ID", IsForeignKey=true)]
		public Property Property
		{
			get
			{
				return this._Property.Entity;
			}
			set
			{
				Property previousValue = this._Property.Entity;
				// Runs on a real change, and also on the first assignment even of the same value
				// or null, so the reference becomes marked as assigned.
				if (((previousValue != value) 
							|| (this._Property.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove. If the old property's collection
						// calls back into this setter with null, the test above then finds nothing
						// to change.
						this._Property.Entity = null;
						previousValue.AppointmentEvents.Remove(this);
					}
					this._Property.Entity = value;
					if ((value != null))
					{
						// The reference is already set when Add runs, so a callback that assigns
						// this same property again does nothing. The key is copied afterwards: a
						// property with ID g gives PropertyID g.
						value.AppointmentEvents.Add(this);
						this._PropertyID = value.ID;
					}
					else
					{
						// Without a property the key falls back to Guid.Empty.
						this._PropertyID = default(System.Guid);
					}
					this.SendPropertyChanged("Property");
				}
			}
		}

		/// <summary>
		/// The appointment that this event is a run of (read only: AppointmentID sets it).
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Appointment_AppointmentEvent", Storage="_Appointment", ThisKey="AppointmentID", OtherKey="ID", IsForeignKey=true)]
		public Appointment Appointment
		{
			get
			{
				return this._Appointment.Entity;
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
			// Both references start empty and not loaded; the constructor calls this, and so does
			// the hook before deserialization.
			this._Property = default(EntityRef<Property>);
			this._Appointment = default(EntityRef<Appointment>);
		}

		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing()]
		public void OnDeserializing(StreamingContext context)
		{
			// Deserialization skips the constructor, so this hook restores the empty references
			// first.
			this.Initialize();
		}
	}
}
#pragma warning restore 1591
