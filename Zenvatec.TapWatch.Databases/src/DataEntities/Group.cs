/*
 * Maps a named group row for LINQ to SQL and DataContract use, with creation and modification
 * stamps and a set of property-group links. Setters raise change events only on a real change.
 * When a link is added to PropertyGroups, the set's hooks point its Group at this group; when it
 * is removed, they clear it. A new group, and one about to be deserialized, gets a fresh ID and a
 * Created stamp that Modified copies.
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
	/// A named group of properties that scheduler appointments run against.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	[DataContract()]
	public class Group : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance whose property name is empty, so PropertyChanging never names the
		/// changing member.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private System.Guid _ID;

		private string _Name;

		private System.Nullable<System.DateTime> _Created;

		private System.Nullable<System.DateTime> _Modified;

		/// <summary>
		/// Built in Initialize with hooks that keep each link's Group pointing at the set that
		/// holds it.
		/// </summary>
		private EntitySet<PropertyGroup> _PropertyGroups;

		public Group()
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name")]
		[DataMember(Order=2)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Created", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
		[DataMember(Order=3)]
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

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Group_PropertyGroup", Storage="_PropertyGroups", ThisKey="ID", OtherKey="GroupID")]
		[DataMember(Order=5, EmitDefaultValue=false)]
		public EntitySet<PropertyGroup> PropertyGroups
		{
			get
			{
				return this._PropertyGroups;
			}
			set
			{
				// Assign loads the given links into the existing set, so its hooks still run.
				this._PropertyGroups.Assign(value);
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

		private void attach_PropertyGroups(PropertyGroup entity)
		{
			// The group reports a change before the link's Group is pointed back at it.
			this.SendPropertyChanging();
			entity.Group = this;
		}

		private void detach_PropertyGroups(PropertyGroup entity)
		{
			// Clears the back reference of a link that leaves the set.
			this.SendPropertyChanging();
			entity.Group = null;
		}

		private void Initialize()
		{
			// The set must exist before OnCreated runs.
			this._PropertyGroups = new EntitySet<PropertyGroup>(new Action<PropertyGroup>(this.attach_PropertyGroups), new Action<PropertyGroup>(this.detach_PropertyGroups));
			OnCreated();
		}

		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing()]
		public void OnDeserializing(StreamingContext context)
		{
			// Deserialization runs no constructor, so this restores the set and the fresh stamps;
			// members found in the data then overwrite them.
			this.Initialize();
		}

		private void OnCreated()
		{
			ID = Guid.NewGuid();
			Created = DateTime.UtcNow;
			// Copies the same UTC instant, so Created and Modified start equal.
			Modified = Created;
		}
	}
}
#pragma warning restore 1591
