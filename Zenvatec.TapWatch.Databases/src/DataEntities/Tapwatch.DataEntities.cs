/*
 * Defines LINQ to SQL entity classes for access keys and their named property rows, a history copy
 * of both, and an appointment event log, each also serializable through DataContract. Every scalar
 * property setter follows one pattern: it skips equal values, raises PropertyChanging before
 * writing the field and PropertyChanged after, which is the order a DataContext change tracker
 * relies on to capture original values. Two one-to-many links are kept in step from both ends:
 * setting a child's reference moves it between parent collections and copies the parent ID into
 * the foreign key. The parent's EntitySet callbacks set the child's reference back. Because
 * DataContractSerializer does not run constructors, each class re-runs its Initialize from an
 * OnDeserializing hook.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
	[Table(Name = "")]
	[DataContract()]
	public class AccessKeyProperty : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One args object is shared by every instance and reused for every PropertyChanging
		/// notification, so nothing is allocated per change, and handlers cannot learn from it
		/// which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ID;

		private System.Guid _PropertyID;

		private System.Guid _AccessKeyID;

		private string _PropertyName;

		/// <summary>
		/// Holds the parent key row; AccessKeyID must stay equal to the ID of whatever entity is
		/// held here, which the AccessKey setter enforces.
		/// </summary>
		private EntityRef<AccessKey> _AccessKey;
		
		/// <summary>
		/// Initialize runs OnCreated, so every instance built this way starts with its own fresh
		/// Guid in ID.
		/// </summary>
		public AccessKeyProperty()
		{
			this.Initialize();
		}
		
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
				// Assigning the value already held raises no events and marks nothing as changed;
				// the same guard appears in every scalar setter below.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PropertyID")]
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
					this.SendPropertyChanging();
					this._PropertyID = value;
					this.SendPropertyChanged("PropertyID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccessKeyID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
		public System.Guid AccessKeyID
		{
			get
			{
				return this._AccessKeyID;
			}
			set
			{
				if ((this._AccessKeyID != value))
				{
					// Once the reference has been loaded or assigned, the foreign key may not be
					// changed by itself, because it would then disagree with the held AccessKey;
					// change the AccessKey property instead, which rewrites this key.
					if (this._AccessKey.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._AccessKeyID = value;
					this.SendPropertyChanged("AccessKeyID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PropertyName", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
		public string PropertyName
		{
			get
			{
				return this._PropertyName;
			}
			set
			{
				if ((this._PropertyName != value))
				{
					this.SendPropertyChanging();
					this._PropertyName = value;
					this.SendPropertyChanged("PropertyName");
				}
			}
		}
		
		/// <summary>
		/// No DataMember here, so the parent entity is not serialized; only AccessKeyID travels
		/// with this object.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AccessKey_AccessKeyProperty", Storage="_AccessKey", ThisKey="AccessKeyID", OtherKey="ID", IsForeignKey=true)]
		public AccessKey AccessKey
		{
			get
			{
				return this._AccessKey.Entity;
			}
			set
			{
				// The old parent is captured first because the field is cleared before it is
				// removed from that parent's collection.
				AccessKey previousValue = this._AccessKey.Entity;
				// The second condition lets even an assignment of the current value (for example
				// null on a fresh instance) go through once, which marks the reference as
				// assigned.
				if (((previousValue != value) 
							|| (this._AccessKey.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is emptied before Remove, so a collection callback that
						// sets this property to null finds previousValue equal to null with the
						// reference already assigned and returns without recursing.
						this._AccessKey.Entity = null;
						previousValue.AccessKeyProperties.Remove(this);
					}
					this._AccessKey.Entity = value;
					if ((value != null))
					{
						// The entity is stored before Add for the same reason: a callback setting
						// this property back to value sees no change and does nothing.
						value.AccessKeyProperties.Add(this);
						// The foreign key field is written directly rather than through
						// AccessKeyID, whose setter would throw now that the reference is
						// assigned.
						this._AccessKeyID = value.ID;
					}
					else
					{
						// Detaching from a parent resets the foreign key to default(Guid) so the
						// key never names a parent that is no longer referenced.
						this._AccessKeyID = default(System.Guid);
					}
					this.SendPropertyChanged("AccessKey");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				// Raised with the shared args object; a DataContext listening here snapshots the
				// entity before the first change.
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
			// Resets the reference to an unloaded, unassigned state; needed on deserialization
			// since the field is not populated by the serializer.
			this._AccessKey = default(EntityRef<AccessKey>);
			// During deserialization this also generates a new ID, which the serialized ID member
			// then overwrites when present.
			OnCreated();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
		
		private void OnCreated()
		{
			// Goes through the ID setter, so a PropertyChanging/PropertyChanged pair is raised,
			// but no handlers can be attached yet at construction.
			this.ID = System.Guid.NewGuid();
		}
	
		public AccessKeyProperty ShallowCopy()
		{
			// MemberwiseClone copies every field, including the EntityRef and the event delegates,
			// so the copy points to the same parent and notifies the original's subscribers, yet
			// it is not added to the parent's AccessKeyProperties collection.
			return (AccessKeyProperty)this.MemberwiseClone();
		}
	}
	
	/// <summary>
	/// Has no foreign key or OnCreated; callers set ID themselves before the row is used.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	[DataContract()]
	public class AccessKeyHistory : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ID;
		
		private System.Nullable<System.DateTime> _Created;
		
		private System.Nullable<System.DateTime> _Modified;
		
		private string _UserName;
		
		private string _CompanyName;

		private string _Role;
		
		private System.Nullable<System.DateTime> _ValidUntil;
		
		private System.Guid _SystemKey;
		
		private bool _IsTakeover;
		
		private string _Notes;
		
		private System.Nullable<bool> _AllowIpConnect;

		/// <summary>
		/// Child rows linked by their AccessKeyID to this ID; the set is built in Initialize with
		/// callbacks that keep each child's AccessKeyHistory reference pointing here.
		/// </summary>
		private EntitySet<AccessKeyPropertyHistory> _AccessKeyPropertyHistories;

		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}

		[OnSerializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnSerializing(StreamingContext context)
		{
			// While true, the AccessKeyPropertyHistories getter hides a set that was never loaded
			// or assigned, so writing this object does not enumerate it.
			serializing = true;
		}

		[OnSerialized]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnSerialized(StreamingContext context)
		{
			serializing = false;
		}

		/// <summary>
		/// Only the OnSerializing and OnSerialized hooks change this flag; outside serialization it
		/// is false and the getter always returns the set.
		/// </summary>
		private bool serializing;
		
		public AccessKeyHistory()
		{
			// Unlike AccessKeyProperty, no ID is generated here.
			this.Initialize();
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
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
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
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
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserName", CanBeNull=false)]
		public string FullName
		{
			get
			{
				return this._UserName;
			}
			set
			{
				if ((this._UserName != value))
				{
					this.SendPropertyChanging();
					this._UserName = value;
					this.SendPropertyChanged("FullName");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CompanyName", CanBeNull=false)]
		public string CompanyName
		{
			get
			{
				return this._CompanyName;
			}
			set
			{
				if ((this._CompanyName != value))
				{
					this.SendPropertyChanging();
					this._CompanyName = value;
					this.SendPropertyChanged("CompanyName");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Role", CanBeNull=false)]
		public string Role
		{
			get
			{
				return this._Role;
			}
			set
			{
				if ((this._Role != value))
				{
					this.SendPropertyChanging();
					this._Role = value;
					this.SendPropertyChanged("Role");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ValidUntil")]
		public System.Nullable<System.DateTime> Expires
		{
			get
			{
				return this._ValidUntil;
			}
			set
			{
				if ((this._ValidUntil != value))
				{
					this.SendPropertyChanging();
					this._ValidUntil = value;
					this.SendPropertyChanged("Expires");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=8)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SystemKey")]
		public System.Guid SystemKey
		{
			get
			{
				return this._SystemKey;
			}
			set
			{
				if ((this._SystemKey != value))
				{
					this.SendPropertyChanging();
					this._SystemKey = value;
					this.SendPropertyChanged("SystemKey");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsTakeover")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=9)]
		public bool IsTakeover
		{
			get
			{
				return this._IsTakeover;
			}
			set
			{
				if ((this._IsTakeover != value))
				{
					this.SendPropertyChanging();
					this._IsTakeover = value;
					this.SendPropertyChanged("IsTakeover");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=10)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Notes")]
		public string Notes
		{
			get
			{
				return this._Notes;
			}
			set
			{
				if ((this._Notes != value))
				{
					this.SendPropertyChanging();
					this._Notes = value;
					this.SendPropertyChanged("Notes");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=11)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AllowIpConnect")]
		public System.Nullable<bool> AllowIpConnect
		{
			get
			{
				return this._AllowIpConnect;
			}
			set
			{
				if ((this._AllowIpConnect != value))
				{
					this.SendPropertyChanging();
					this._AllowIpConnect = value;
					this.SendPropertyChanged("AllowIpConnect");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AccessKeyHistory_AccessKeyPropertyHistory", Storage="_AccessKeyPropertyHistories", ThisKey="ID", OtherKey="AccessKeyID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=12, EmitDefaultValue=false)]
		public EntitySet<AccessKeyPropertyHistory> AccessKeyPropertyHistories
		{
			get
			{
				// Outside serialization the set is returned even when not yet loaded, so
				// enumerating it may trigger a deferred load.
				if (serializing && !this._AccessKeyPropertyHistories.HasLoadedOrAssignedValues)
				{
					return null;
				}
				return this._AccessKeyPropertyHistories;
			}
			set
			{
				// Assign replaces the set's contents; each added or removed item passes through
				// the attach or detach callback.
				this._AccessKeyPropertyHistories.Assign(value);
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
		/// Called by the EntitySet when a child is added; setting the child's reference writes its
		/// AccessKeyID to this ID.
		/// </summary>
		private void attach_AccessKeyPropertyHistories(AccessKeyPropertyHistory entity)
		{
			this.SendPropertyChanging();
			// The child's setter adds it to this set again, but the EntitySet already holds it by
			// then, so the add is not repeated.
			entity.AccessKeyHistory = this;
		}
		
		/// <summary>
		/// Called when a child is removed; clearing its reference also resets the child's foreign
		/// key.
		/// </summary>
		private void detach_AccessKeyPropertyHistories(AccessKeyPropertyHistory entity)
		{
			this.SendPropertyChanging();
			entity.AccessKeyHistory = null;
		}
		
		private void Initialize()
		{
			// Recreated on every Initialize, including before deserialization, so the set always
			// has its attach and detach callbacks wired.
			this._AccessKeyPropertyHistories = new EntitySet<AccessKeyPropertyHistory>(new Action<AccessKeyPropertyHistory>(this.attach_AccessKeyPropertyHistories), new Action<AccessKeyPropertyHistory>(this.detach_AccessKeyPropertyHistories));
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	[DataContract()]
	public class AccessKeyPropertyHistory : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ID;
		
		private System.Guid _PropertyID;
		
		private System.Guid _AccessKeyID;
		
		private string _PropertyName;

		/// <summary>
		/// Mirrors AccessKeyProperty's parent reference, linked to AccessKeyHistory's
		/// AccessKeyPropertyHistories set.
		/// </summary>
		private EntityRef<AccessKeyHistory> _AccessKeyHistory;
		
		public AccessKeyPropertyHistory()
		{
			// No ID is generated here, unlike AccessKeyProperty.
			this.Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", IsPrimaryKey=true)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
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
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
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
					this.SendPropertyChanging();
					this._PropertyID = value;
					this.SendPropertyChanged("PropertyID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccessKeyID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
		public System.Guid AccessKeyID
		{
			get
			{
				return this._AccessKeyID;
			}
			set
			{
				if ((this._AccessKeyID != value))
				{
					// Changing the key alone would contradict an already loaded or assigned
					// AccessKeyHistory; set the AccessKeyHistory property instead.
					if (this._AccessKeyHistory.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._AccessKeyID = value;
					this.SendPropertyChanged("AccessKeyID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PropertyName", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
		public string PropertyName
		{
			get
			{
				return this._PropertyName;
			}
			set
			{
				if ((this._PropertyName != value))
				{
					this.SendPropertyChanging();
					this._PropertyName = value;
					this.SendPropertyChanged("PropertyName");
				}
			}
		}
		
		/// <summary>
		/// No DataMember, so the parent history row is not serialized from this side.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AccessKeyHistory_AccessKeyPropertyHistory", Storage="_AccessKeyHistory", ThisKey="AccessKeyID", OtherKey="ID", IsForeignKey=true)]
		public AccessKeyHistory AccessKeyHistory
		{
			get
			{
				return this._AccessKeyHistory.Entity;
			}
			set
			{
				AccessKeyHistory previousValue = this._AccessKeyHistory.Entity;
				// The reference runs even on an equal value when it is still unassigned, marking
				// it assigned.
				if (((previousValue != value) 
							|| (this._AccessKeyHistory.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing first means the parent's detach callback, which sets this
						// property to null, sees no change and returns, so Remove does not
						// recurse.
						this._AccessKeyHistory.Entity = null;
						previousValue.AccessKeyPropertyHistories.Remove(this);
					}
					this._AccessKeyHistory.Entity = value;
					if ((value != null))
					{
						// The parent's attach callback then sets this property to value, which
						// already matches, so it does nothing more.
						value.AccessKeyPropertyHistories.Add(this);
						// Written to the field directly because the AccessKeyID setter would throw
						// once the reference is assigned.
						this._AccessKeyID = value.ID;
					}
					else
					{
						// With no parent the foreign key is reset to default(Guid).
						this._AccessKeyID = default(System.Guid);
					}
					this.SendPropertyChanged("AccessKeyHistory");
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
			// Returns the reference to unloaded and unassigned; OnDeserializing relies on this
			// since the serializer does not set it.
			this._AccessKeyHistory = default(EntityRef<AccessKeyHistory>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
	}

	/// <summary>
	/// A standalone row with no navigation properties; AppointmentID, PropertyID and
	/// AppointmentEventID are plain Guid columns with no reference kept in step, and ID is not
	/// generated here.
	/// </summary>
	[Table(Name = "AppointmentEventLog")]
	[DataContract()]
	public class AppointmentEventLog : INotifyPropertyChanging, INotifyPropertyChanged
	{

		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private System.Guid _ID;

		private System.Nullable<System.DateTime> _Created;
		
		private string _CreatedBy;
		
		private System.Nullable<System.DateTime> _Modified;
		
		private string _ModifiedBy;

		/// <summary>
		/// Start is a non-nullable DateTime while End and ActualStart are nullable, so only Start
		/// always carries a value.
		/// </summary>
		private System.DateTime _Start;

		private System.Nullable<System.DateTime> _End;
		
		private System.Guid _AppointmentID;
		
		private string _Status;

		private System.Nullable<System.DateTime> _ActualStart;

		private System.Guid _PropertyID;

		private int _SortOrder;

		private System.Guid _AppointmentEventID;

        private string _Error;

		public AppointmentEventLog()
		{
			this.Initialize();
		}

		[DataMember(Order = 1)]
		[Column(Storage = "_ID", IsPrimaryKey = true)]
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

		[DataMember(Order = 2)]
		[Column(Storage = "_Created", UpdateCheck = UpdateCheck.Never)]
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

		[DataMember(Order = 3)]
		[Column(Storage = "_CreatedBy")]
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

		[DataMember(Order = 4)]
		[Column(Storage = "_Modified", DbType = "DateTime", UpdateCheck = UpdateCheck.Never)]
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
		[Column(Storage = "_ModifiedBy")]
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

		[DataMember(Order = 6)]
		[Column(Storage = "_Start")]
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

		[DataMember(Order = 7)]
		[Column(Storage = "_End")]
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

		[DataMember(Order = 8)]
		[Column(Storage = "_AppointmentID")]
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

		[DataMember(Order = 9)]
		[Column(Storage = "_Status")]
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

		[DataMember(Order = 10)]
		[Column(Storage = "_ActualStart")]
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

		[DataMember(Order = 11)]
		[Column(Storage = "_PropertyID")]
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
					this.SendPropertyChanging();
					this._PropertyID = value;
					this.SendPropertyChanged("PropertyID");
				}
			}
		}

		[DataMember(Order = 12)]
		[Column(Storage = "_SortOrder")]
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

		[DataMember(Order = 13)]
		[Column(Storage = "_AppointmentEventID")]
		public System.Guid AppointmentEventID
		{
			get
			{
				return this._AppointmentEventID;
			}
			set
			{
				if ((this._AppointmentEventID != value))
				{
					this.SendPropertyChanging();
					this._AppointmentEventID = value;
					this.SendPropertyChanged("AppointmentEventID");
				}
			}
		}

		[DataMember(Order = 14)]
		[Column(Storage = "_Error")]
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
		/// Empty because this class has no EntityRef or EntitySet to set up; OnDeserializing still
		/// calls it so every entity follows the same pattern.
		/// </summary>
		private void Initialize()
		{
		}

		[OnDeserializing()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
	}
}
