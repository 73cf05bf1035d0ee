/*
 * Maps a building row for LINQ to SQL and DataContract use, with audit stamps, a parent property
 * and a set of units. It also converts the row to and from the logger database's building record.
 * Setters raise change events only on a real change. The Property association and the Units set
 * keep both directions of each link in step. A new building gets a fresh ID and equal Created and
 * Modified stamps, and the two Synchronize methods move only ID and Name and Note (plus the
 * supplied property key when filling).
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
	/// A building of a property; its units hold the meters.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	[DataContract()]
	public class Building : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private System.Guid _ID;

		private System.Guid _PropertyID;

		private string _Name;

		private string _Note;

		private System.Nullable<System.DateTime> _Created;

		private string _CreatedBy;

		private System.Nullable<System.DateTime> _Modified;

		private string _ModifiedBy;

		private System.Nullable<int> _Action;

		/// <summary>
		/// Holds the loaded or assigned property; once set, PropertyID can change only through
		/// Property.
		/// </summary>
		private EntityRef<Property> _Property;

		/// <summary>
		/// Built in Initialize with attach and detach hooks, so adding a unit to this set or
		/// removing one rewrites that unit's Building.
		/// </summary>
		private EntitySet<Unit> _Units;

		public Building()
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
					// assigned, keeping key and reference in agreement.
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name")]
		[DataMember(Order=3)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Note")]
		[DataMember(Order=4)]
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

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Property_Building", Storage="_Property", ThisKey="PropertyID", OtherKey="ID", IsForeignKey=true)]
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
						// Clearing the reference before Remove means a detach callback that sets
						// Property to null again finds nothing to change.
						this._Property.Entity = null;
						previousValue.Buildings.Remove(this);
					}
					this._Property.Entity = value;
					if ((value != null))
					{
						// The reference is already set when Add runs, so a callback that assigns
						// this property again does nothing; the key is copied afterwards.
						value.Buildings.Add(this);
						this._PropertyID = value.ID;
					}
					else
					{
						this._PropertyID = default(System.Guid);
					}
					this.SendPropertyChanged("Property");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Building_Unit", Storage="_Units", ThisKey="ID", OtherKey="BuildingID")]
		[DataMember(Order=10, EmitDefaultValue=false)]
		public EntitySet<Unit> Units
		{
			get
			{
				return this._Units;
			}
			set
			{
				// Assign loads the given units into the existing set rather than replacing the
				// set, so the attach and detach hooks stay in force.
				this._Units.Assign(value);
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

		private void attach_Units(Unit entity)
		{
			// The building reports a change before the unit's Building is pointed back at it.
			this.SendPropertyChanging();
			entity.Building = this;
		}

		private void detach_Units(Unit entity)
		{
			// Clears the back reference of a unit that leaves the set.
			this.SendPropertyChanging();
			entity.Building = null;
		}

		private void Initialize()
		{
			// The set and the reference are in place before OnCreated, whose setters raise change
			// events.
			this._Units = new EntitySet<Unit>(new Action<Unit>(this.attach_Units), new Action<Unit>(this.detach_Units));
			this._Property = default(EntityRef<Property>);
			OnCreated();
		}

		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing()]
		public void OnDeserializing(StreamingContext context)
		{
			// Runs before deserialization too, so OnCreated stamps a new ID and times here;
			// members found in the data then overwrite them.
			this.Initialize();
		}

		private void OnCreated()
		{
			ID = Guid.NewGuid();
			// Created is the UTC time of construction and Modified copies it, so a new building
			// carries a non-null Modified from the start.
			Created = DateTime.UtcNow;
			Modified = Created;
		}

		/// <summary>Copies this building into the logger's record.</summary>
		public static void Synchronize(Zenvatec.TapWatch.LoggerWare.PgDatabase.Building rdlBuilding, Building building)
		{
			// Only ID, Name and Note go across; the property link, the audit stamps and Action
			// stay behind.
			rdlBuilding.ID = building.ID;
			rdlBuilding.Name = building.Name;
			rdlBuilding.Note = building.Note;
		}

		/// <summary>Fills this building from the logger's record; the property is supplied by the caller.</summary>
		public void Synchronize(Zenvatec.TapWatch.LoggerWare.PgDatabase.Building building, Guid propertyID)
		{
			ID = building.ID;
			// Throws if the Property reference is already loaded or assigned and the ID differs.
			// Created is not touched and keeps its existing value.
			PropertyID = propertyID;
			// After a retrieve nothing counts as changed until it is edited again: a publish skips a null Modified.
			Modified = null;
			Name = building.Name;
			Note = building.Note;
		}
	}
}
#pragma warning restore 1591
