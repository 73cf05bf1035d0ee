/*
 * Maps the one-to-one link between a property and its scheduler appointment for LINQ to SQL and
 * DataContract use. Setters raise change events only on a real change. The Property association
 * writes this link into the property's PropertyAppointment and copies the property's ID into
 * PropertyID. AppointmentID is a nullable plain column with no association, so a link may hold no
 * appointment. A new link gets a fresh ID.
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
	/// The scheduler appointment of one property.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	[DataContract()]
	public class PropertyAppointment : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance whose property name is empty, so PropertyChanging never names the
		/// changing member.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private System.Guid _ID;

		private System.Guid _PropertyID;

		private System.Nullable<System.Guid> _AppointmentID;

		/// <summary>
		/// Holds the loaded or assigned property; once set, PropertyID can change only through
		/// Property.
		/// </summary>
		private EntityRef<Property> _Property;

		public PropertyAppointment()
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PropertyID")]
		[DataMember(Order=2)]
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
					// A direct key change throws once the Property reference is loaded or
					// assigned.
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AppointmentID")]
		[DataMember(Order=3)]
		public System.Nullable<System.Guid> AppointmentID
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

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Property_PropertyAppointment", Storage="_Property", ThisKey="PropertyID", OtherKey="ID", IsForeignKey=true)]
		public Property Property
		{
			get
			{
				return this._Property.Entity;
			}
			set
			{
				Property previousValue = this._Property.Entity;
				// Runs on a real change, or on the first assignment even of the same value, which
				// marks the reference as assigned.
				if (((previousValue != value) 
							|| (this._Property.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Property.Entity = null;
						// The reference is cleared first, so a callback from the old property's
						// setter finds nothing to change. The old property is left with no
						// appointment link.
						previousValue.PropertyAppointment = null;
					}
					this._Property.Entity = value;
					if ((value != null))
					{
						// One to one: the new property now points at this link. Any callback back
						// into this setter sees the same value and stops.
						value.PropertyAppointment = this;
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
			this._Property = default(EntityRef<Property>);
			// The reference is reset before OnCreated gives the link its ID.
			OnCreated();
		}

		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing()]
		public void OnDeserializing(StreamingContext context)
		{
			// Deserialization runs no constructor, so this restores the empty reference and a
			// fresh ID; an ID in the data then overwrites it.
			this.Initialize();
		}

		private void OnCreated()
		{
			ID = Guid.NewGuid();
		}
	}
}
#pragma warning restore 1591
