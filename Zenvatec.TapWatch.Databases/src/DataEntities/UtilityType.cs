/*
 * Maps one utility type row for LINQ to SQL and DataContract serialization, with change
 * notification and a Meters set whose add and remove callbacks set each meter's UtilityType
 * back-reference. Next to the entity, static dictionaries shared across the process translate
 * between a type's Guid ID, its name and a short RdlId taken from LoggerWareDatabaseIndex.
 * LoadList must fill these tables from a data context before GetRdlId or GetId return anything
 * other than defaults, and Meter.Synchronize relies on them in both directions.
 */
#pragma warning disable 1591

namespace Zenvatec.TapWatch.Databases.DataEntities
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
    using System.Runtime.Serialization;


	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	[global::System.Runtime.Serialization.DataContract]
	public class UtilityType : INotifyPropertyChanging, INotifyPropertyChanged
	{
	    /// <summary>
	    /// This RdlId is used as a fallback for types without a LoggerWareDatabaseIndex and for ids
	    /// that cannot be mapped.
	    /// </summary>
	    public const short DefaultRdlId = 7;

		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private System.Guid _ID;

        private string _Name;

		private System.Nullable<System.DateTime> _Created = default(System.Nullable<System.DateTime>);
		
		private System.Nullable<System.DateTime> _Modified = default(System.Nullable<System.DateTime>);
		
		private string _CreatedBy;
		
		private string _ModifiedBy;
		
		private string _Category;
		
		private string _TapWatch2Index;

        private Nullable<int> _LoggerWareDatabaseIndex;

		private EntitySet<Meter> _Meters;

		/// <summary>
		/// True only between OnSerializing and OnSerialized; the Meters getter uses it to avoid
		/// loading an unloaded set while the type is being written.
		/// </summary>
		private bool serializing;

        /// <summary>
        /// These tables are filled by LoadList and shared by all callers; only types with a
        /// LoggerWareDatabaseIndex are in ListByRdlId, while ListById and ListByName hold the first
        /// type read for each ID and name.
        /// </summary>
        public static Dictionary<short, UtilityType> ListByRdlId;
        private static Dictionary<Guid, UtilityType> ListById;
        public static Dictionary<string, UtilityType> ListByName;        
        /// <summary>
        /// RdlId is not a column: LoadList sets it only on the instances it stores, and on any
        /// other instance it stays 0.
        /// </summary>
        private short RdlId { get; set; }

		public UtilityType()
		{
			this.Initialize();
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", CanBeNull=false)]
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

        [DataMember(Order=3)]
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
		
		[DataMember(Order=4)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedBy")]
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

        [DataMember(Order = 5)]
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
		
		[DataMember(Order=6)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedBy")]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Category", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		[DataMember(Order=7)]
		public string Category
		{
			get
			{
				return this._Category;
			}
			set
			{
				if ((this._Category != value))
				{
					this.SendPropertyChanging();
					this._Category = value;
					this.SendPropertyChanged("Category");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TapWatch2Index", CanBeNull=false)]
		[DataMember(Order=8)]
		public string TapWatch2Index
		{
			get
			{
				return this._TapWatch2Index;
			}
			set
			{
				if ((this._TapWatch2Index != value))
				{
					this.SendPropertyChanging();
					this._TapWatch2Index = value;
					this.SendPropertyChanged("TapWatch2Index");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LoggerWareDatabaseIndex")]
        [DataMember(Order=9)]
	    public Nullable<int> LoggerWareDatabaseIndex
	    {
	        get
	        {
	            return this._LoggerWareDatabaseIndex;
	        }
	        set
	        {
	            if (this._LoggerWareDatabaseIndex != value)
	            {
	                this.SendPropertyChanging();
	                this._LoggerWareDatabaseIndex = value;
	                this.SendPropertyChanged("LoggerWareDatabaseIndex");
	            }
	        }
	    }

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="UtilityType_Meter", Storage="_Meters", ThisKey="ID", OtherKey="UtilityTypeID")]
        [DataMember(Order=10, EmitDefaultValue=false)]
        public EntitySet<Meter> Meters
		{
			get
			{
                // During serialization an unloaded set is returned as null, so no query runs, and
                // EmitDefaultValue false leaves it out of the output.
                if (serializing && !_Meters.HasLoadedOrAssignedValues)
                    return null;
				return this._Meters;
			}
			set
			{
				// Assign replaces the contents, not the set object, so the attach and detach
				// callbacks wired in Initialize stay in place.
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

	    private void attach_Meters(Meter entity)
		{
			this.SendPropertyChanging();
			// Runs when a meter is added to Meters and goes through Meter's UtilityType setter, so
			// the meter's back-reference and UtilityTypeID follow this type.
			entity.UtilityType = this;
		}
		
		private void detach_Meters(Meter entity)
		{
			this.SendPropertyChanging();
			// Runs on removal; setting the meter's UtilityType to null also resets its
			// UtilityTypeID to default(Guid).
			entity.UtilityType = null;
		}
		
		private void Initialize()
		{
			// The set is built here, not in a field initializer, so OnDeserializing can rebuild
			// it, because DataContractSerializer skips the constructor.
			this._Meters = new EntitySet<Meter>(new Action<Meter>(this.attach_Meters), new Action<Meter>(this.detach_Meters));
		}

        [OnDeserializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

        [OnSerializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            this.serializing = true;
        }

        [OnSerialized()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            this.serializing = false;
        }				

        public static void LoadList(TapWatchDataContext dataContext)
        {
            // Returns at once while ListByRdlId already has entries or when no data context is
            // given. If no loaded type had a LoggerWareDatabaseIndex, ListByRdlId stays empty and
            // the next call rebuilds all three tables.
            if ((ListByRdlId != null && ListByRdlId.Count > 0) || dataContext == null)
                return;

            ListByRdlId = new Dictionary<short, UtilityType>();
            ListById = new Dictionary<Guid, UtilityType>();
            ListByName = new Dictionary<string, UtilityType>();

            foreach (var item in dataContext.UtilityTypes)
            {
                // A type whose LoggerWareDatabaseIndex is null gets DefaultRdlId and is left out of
                // ListByRdlId. On a duplicate index, ID or name the first type read wins.
                item.RdlId = (short)item.LoggerWareDatabaseIndex.GetValueOrDefault(DefaultRdlId);
                if (item.LoggerWareDatabaseIndex.HasValue && !ListByRdlId.ContainsKey(item.RdlId)) ListByRdlId.Add(item.RdlId, item);
                if (!ListById.ContainsKey(item.ID)) ListById.Add(item.ID, item);
                if (!ListByName.ContainsKey(item.Name)) ListByName.Add(item.Name, item);
            }
        }      

        public static short GetRdlId(Guid? id)
        {
            // A null or unknown ID, or tables that are not loaded, yield DefaultRdlId, and
            // ListById is read only once ListByRdlId has an entry. Example: a type loaded with
            // index 3 maps to 3, and a type loaded without an index maps to DefaultRdlId.
            if (id != null && (ListByRdlId != null && ListByRdlId.Count >= 1 && ListById.ContainsKey((Guid)id)))
                return ListById[(Guid)id].RdlId;

            return DefaultRdlId;
        }

        public static Guid? GetId(short id)
        {
            // An id of 0 never matches and falls through like an unknown id. Example: GetId(3)
            // returns the ID of the type loaded with index 3, and GetId(0) returns the ID stored
            // under DefaultRdlId.
            if (id != 0 && ListByRdlId != null && ListByRdlId.Count >= 1 && ListByRdlId.ContainsKey(id))
                return ListByRdlId[id].ID;

            // The fallback indexes ListByRdlId directly, so LoadList must have run and some type
            // must have LoggerWareDatabaseIndex equal to DefaultRdlId.
            return ListByRdlId[DefaultRdlId].ID;
        }

        public static Guid? GetId(string name)
        {
            // Names match exactly, case included, using the dictionary's default string comparer;
            // an unknown name gives the ID of the default type.
            if (ListByName.ContainsKey(name))
                return ListByName[name].ID;

            return GetId(DefaultRdlId);
        }
	}


}
#pragma warning restore 1591
