/*
 * Maps one unit row, tied to its Building by BuildingID and owning a set of Meters keyed by their
 * UnitID, plus an optional PropertyID and created and modified audit fields. Setters change state
 * only when the value differs, raising PropertyChanging before the write and PropertyChanged
 * after. The Building reference and BuildingID are kept in step, and the Meters set's attach and
 * detach callbacks set each meter's Unit, so both sides of each link agree. The two Synchronize
 * methods copy a unit between this cache entity and the logger database's Unit record, one in each
 * direction.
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
	/// A unit (apartment, suite) of a building; it holds the unit's meters.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	[DataContract()]
	public class Unit : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private System.Guid _ID;

		private System.Guid _BuildingID;

		private System.Nullable<System.Guid> _PropertyID;

		private string _Name;

		private System.Nullable<System.DateTime> _Created;

		private string _CreatedBy;

		private System.Nullable<System.DateTime> _Modified;

		private string _ModifiedBy;

		private System.Nullable<int> _Action;

		private EntityRef<Building> _Building;

		/// <summary>
		/// Created in Initialize with the attach and detach callbacks; it is a data member, so it
		/// must exist before deserialization fills it.
		/// </summary>
		private EntitySet<Meter> _Meters;

		public Unit()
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BuildingID")]
		[DataMember(Order=2)]
		public System.Guid BuildingID
		{
			get
			{
				return this._BuildingID;
			}
			set
			{
				if ((this._BuildingID != value))
				{
					// Changing the key while a Building is loaded or assigned throws, keeping the
					// ID and the object on the same building; move a unit by setting Building
					// instead. Setting the same ID passes, because the outer test fails first.
					if (this._Building.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._BuildingID = value;
					this.SendPropertyChanged("BuildingID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PropertyID")]
		[DataMember(Order=3)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name")]
		[DataMember(Order=4)]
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

		/// <summary>
		/// UpdateCheck.Never leaves Created out of the optimistic-concurrency check, so an UPDATE
		/// does not fail because this timestamp differs from the stored row; Modified below is
		/// mapped the same way.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Created", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
		[DataMember(Order=5)]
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
		[DataMember(Order=6)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedBy")]
		[DataMember(Order=8)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Action")]
		[DataMember(Order=9)]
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

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Building_Unit", Storage="_Building", ThisKey="BuildingID", OtherKey="ID", IsForeignKey=true)]
		public Building Building
		{
			get
			{
				return this._Building.Entity;
			}
			set
			{
				Building previousValue = this._Building.Entity;
				if (((previousValue != value) 
							|| (this._Building.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared before Units.Remove, as in TransmitterMessage, so a callback
						// that sets Building to null finds no previous value and does nothing.
						this._Building.Entity = null;
						previousValue.Units.Remove(this);
					}
					this._Building.Entity = value;
					if ((value != null))
					{
						value.Units.Add(this);
						// Written to the field, bypassing BuildingID's setter and its throw, since
						// the reference has just been assigned.
						this._BuildingID = value.ID;
					}
					else
					{
						this._BuildingID = default(System.Guid);
					}
					this.SendPropertyChanged("Building");
				}
			}
		}

		/// <summary>
		/// EmitDefaultValue=false leaves a null set out of the serialized data; the association
		/// loads the Meter rows whose UnitID equals this unit's ID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Unit_Meter", Storage="_Meters", ThisKey="ID", OtherKey="UnitID")]
		[DataMember(Order=10, EmitDefaultValue=false)]
		public EntitySet<Meter> Meters
		{
			get
			{
				return this._Meters;
			}
			set
			{
				// Assign replaces the set's contents with the given meters, and each meter removed
				// or added goes through detach_Meters or attach_Meters.
				this._Meters.Assign(value);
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

		/// <summary>
		/// Called when a meter is added to Meters: PropertyChanging first notifies the change
		/// tracker about this unit, then the meter's Unit reference is pointed here so both sides
		/// agree.
		/// </summary>
		private void attach_Meters(Meter entity)
		{
			this.SendPropertyChanging();
			entity.Unit = this;
		}

		/// <summary>
		/// The mirror of attach_Meters: a meter removed from the set has its Unit reference
		/// cleared.
		/// </summary>
		private void detach_Meters(Meter entity)
		{
			this.SendPropertyChanging();
			entity.Unit = null;
		}

		private void Initialize()
		{
			this._Meters = new EntitySet<Meter>(new Action<Meter>(this.attach_Meters), new Action<Meter>(this.detach_Meters));
			this._Building = default(EntityRef<Building>);
			OnCreated();
		}

		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing()]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}

		/// <summary>
		/// Runs on construction and before deserialization; there the serialized ID, Created and
		/// Modified overwrite these values.
		/// </summary>
		private void OnCreated()
		{
			ID = Guid.NewGuid();
			Created = DateTime.UtcNow;
			// Modified starts equal to Created, both the same UTC instant, so a new unit has a
			// non-null Modified until Synchronize clears it.
			Modified = Created;
		}

		/// <summary>Copies this unit into the logger's record.</summary>
		public static void Synchronize(Zenvatec.TapWatch.LoggerWare.PgDatabase.Unit rdlUnit, Unit unit)
		{
			// Only ID, BuildingID and Name go to the logger record; PropertyID, Action and the
			// audit fields stay local.
			rdlUnit.ID = unit.ID;
			rdlUnit.BuildingID = unit.BuildingID;
			rdlUnit.Name = unit.Name;
		}

		/// <summary>Fills this unit from the logger's record; the property is supplied by the caller.</summary>
		public void Synchronize(Zenvatec.TapWatch.LoggerWare.PgDatabase.Unit unit, Guid propertyID)
		{
			// BuildingID throws if this unit's Building is already loaded or assigned and the
			// logger's value differs, so call this on a unit whose Building reference has not been
			// touched or already matches.
			ID = unit.ID;
			BuildingID = unit.BuildingID;
			// PropertyID is not read from the logger record here, so the caller supplies it;
			// Created and Action keep their current values.
			PropertyID = propertyID;
			// After a retrieve nothing counts as changed until it is edited again: a publish skips a null Modified.
			Modified = null;
			Name = unit.Name;
		}
	}
}
#pragma warning restore 1591
