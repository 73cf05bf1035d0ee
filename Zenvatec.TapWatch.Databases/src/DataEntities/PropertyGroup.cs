/*
 * Maps a link row between a Property and a Group for LINQ to SQL, holding both foreign key Guids
 * beside EntityRef references to the two parents. Scalar setters raise PropertyChanging and
 * PropertyChanged only on a real change. The foreign key setters also refuse to change once the
 * matching reference has been loaded or assigned, so an ID and its entity cannot disagree. The
 * Property and Group setters keep both sides in step: they move this row out of the old parent's
 * PropertyGroups into the new one's and copy the parent's ID into the key field.
 */
#pragma warning disable 1591

namespace Zenvatec.TapWatch.Databases.DataEntities
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System;
	using System.Linq.Expressions;
using System.ComponentModel;
using System.Runtime.Serialization;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	[DataContract()]
	public class PropertyGroup : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private System.Guid _ID;
		
		private System.Guid _PropertyID;
		
		private System.Guid _GroupID;
		
		private System.Nullable<System.DateTime> _Created;
		
		private System.Nullable<System.DateTime> _Modified;

		/// <summary>
		/// EntityRef is a struct; its HasLoadedOrAssignedValue flag decides whether PropertyID may
		/// still be written directly.
		/// </summary>
		private EntityRef<Property> _Property;
		
		private EntityRef<Group> _Group;
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	
		public PropertyGroup()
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
					// Once the Property reference is loaded or assigned, the key may only change
					// through the Property setter. Writing just the ID would leave the two out of
					// step, so LINQ to SQL's exception is thrown instead.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GroupID")]
		[DataMember(Order=3)]
		public System.Guid GroupID
		{
			get
			{
				return this._GroupID;
			}
			set
			{
				if ((this._GroupID != value))
				{
					// Same guard as PropertyID, tied to the Group reference.
					if (this._Group.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._GroupID = value;
					this.SendPropertyChanged("GroupID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Created", DbType="DateTime")]
		[DataMember(Order=4)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Modified", DbType="DateTime")]
		[DataMember(Order=5)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Property_PropertyGroup", Storage="_Property", ThisKey="PropertyID", OtherKey="ID", IsForeignKey=true)]
		public Property Property
		{
			get
			{
				return this._Property.Entity;
			}
			set
			{
				Property previousValue = this._Property.Entity;
				// The setter also proceeds when the reference has never been loaded or assigned.
				// Assigning null to a fresh row therefore still marks the association as assigned
				// and sets PropertyID to Guid.Empty.
				if (((previousValue != value) 
							|| (this._Property.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove. If removal from the old
						// collection leads back into this setter with null, the guard sees no
						// change and stops.
						this._Property.Entity = null;
						previousValue.PropertyGroups.Remove(this);
					}
					this._Property.Entity = value;
					if ((value != null))
					{
						value.PropertyGroups.Add(this);
						// Writes the backing field directly, because the PropertyID setter would
						// now throw. Example: moving a row from property A to property B removes
						// it from A.PropertyGroups, adds it to B.PropertyGroups and sets
						// PropertyID to B.ID.
						this._PropertyID = value.ID;
					}
					else
					{
						// Clearing the association leaves the key as Guid.Empty, not as the old
						// parent's ID.
						this._PropertyID = default(System.Guid);
					}
					this.SendPropertyChanged("Property");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Group_PropertyGroup", Storage="_Group", ThisKey="GroupID", OtherKey="ID", IsForeignKey=true)]
		public Group Group
		{
			get
			{
				return this._Group.Entity;
			}
			set
			{
				Group previousValue = this._Group.Entity;
				// Same sequence as the Property setter, applied to the Group side and GroupID.
				if (((previousValue != value) 
							|| (this._Group.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Group.Entity = null;
						previousValue.PropertyGroups.Remove(this);
					}
					this._Group.Entity = value;
					if ((value != null))
					{
						value.PropertyGroups.Add(this);
						this._GroupID = value.ID;
					}
					else
					{
						this._GroupID = default(System.Guid);
					}
					this.SendPropertyChanged("Group");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Passes the shared empty-name argument, so handlers cannot tell from it which property is
		/// about to change.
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
		/// Puts both references into the unloaded, unassigned state, which lets the key setters
		/// accept values again. It runs from the constructor and, because DataContractSerializer
		/// skips constructors, from OnDeserializing.
		/// </summary>
		private void Initialize()
		{
			this._Property = default(EntityRef<Property>);
			this._Group = default(EntityRef<Group>);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
#pragma warning restore 1591
