/*
 * Maps a meter model row for LINQ to SQL and for DataContract serialization, and keeps
 * process-wide lookup tables that translate between a model's Guid ID, its name and a short index
 * taken from LoggerWareDatabaseIndex. Property setters raise PropertyChanging before a write and
 * PropertyChanged after it, and only when the value differs, so a DataContext can track edits. The
 * two association sets are created in Initialize, which runs from the constructor and again before
 * deserialization. Their attach and detach callbacks keep each child's MeterModel reference in
 * step. LoadList must run with a DataContext before GetRdlId or either GetId can resolve anything,
 * and until then GetRdlId returns DefaultRdlId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
    [Table(Name = "")]
	[DataContract]
    public class MeterModel : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every instance and passed with each PropertyChanging event, so that event
        /// carries an empty property name rather than the name of the property being changed.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		/// <summary>
		/// Used as the index of a model with no LoggerWareDatabaseIndex, and as the fallback key in
		/// both GetId lookups.
		/// </summary>
		public const short DefaultRdlId = 25;

        /// <summary>
        /// Filled by LoadList and shared by all callers; a model whose LoggerWareDatabaseIndex is
        /// null is not added here, and when two rows have the same index the first row read wins.
        /// </summary>
        public static Dictionary<short, MeterModel> ListByRdlId;
        /// <summary>
        /// Holds every loaded row, including those with no LoggerWareDatabaseIndex, so GetRdlId can
        /// answer for them with their stored RdlId.
        /// </summary>
        private static Dictionary<System.Guid, MeterModel> ListById;
        /// <summary>
        /// When two rows share a name, the first row read wins.
        /// </summary>
        public static Dictionary<string, MeterModel> ListByName;

	    private System.Guid _ID;
		
		private string _Name;
		
		private System.Nullable<System.DateTime> _Created;
		
		private string _CreatedBy;
		
		private System.Nullable<System.DateTime> _Modified;
		
		private string _ModifiedBy;
		
		private long _CountFactor;

        private int _TapWatch2Index;

        private string _UtilityTypeCode;
		
		private System.Nullable<int> _LoggerWareDatabaseIndex;

        /// <summary>
        /// Written only by LoadList through RdlId, so it stays 0 on any instance LoadList never
        /// saw.
        /// </summary>
        private short rdlId;
		
		private EntitySet<Meter> _Meters;
		
		private EntitySet<MeterModelTransmitterModel> _MeterModelTransmitterModels;

        /// <summary>
        /// True between OnSerializing and OnSerialized; the association getters read it to decide
        /// whether to report an unloaded set as null.
        /// </summary>
        private bool serializing;

		public MeterModel()
		{
			Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
        [DataMember(Order = 1)]
		public System.Guid ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// Because of the equality check, assigning the current value raises no events;
				// PropertyChanging goes out before the write so a tracking DataContext can record
				// the object before it changes.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}

        [DataMember(Order = 2)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Created", DbType = "DateTime")]
        [DataMember(Order = 3)]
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

        [DataMember(Order = 4)]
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
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Modified", DbType="DateTime")]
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
		
        [DataMember(Order = 6)]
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
		
        [DataMember(Order = 7)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CountFactor")]
		public long CountFactor
		{
			get
			{
				return this._CountFactor;
			}
			set
			{
				if ((this._CountFactor != value))
				{
					this.SendPropertyChanging();
					this._CountFactor = value;
					this.SendPropertyChanged("CountFactor");
				}
			}
		}

        [DataMember(Order = 8)]
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_TapWatch2Index")]
        public int TapWatch2Index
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

        [DataMember(Order = 9)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UtilityTypeCode")]
		public string UtilityTypeCode
		{
			get
			{
				return this._UtilityTypeCode;
			}
			set
			{
				if ((this._UtilityTypeCode != value))
				{
					this.SendPropertyChanging();
					this._UtilityTypeCode = value;
					this.SendPropertyChanged("UtilityTypeCode");
				}
			}
		}

        [DataMember(Order = 10)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LoggerWareDatabaseIndex")]
		public System.Nullable<int> LoggerWareDatabaseIndex
		{
			get
			{
				return this._LoggerWareDatabaseIndex;
			}
			set
			{
				if ((this._LoggerWareDatabaseIndex != value))
				{
					this.SendPropertyChanging();
					this._LoggerWareDatabaseIndex = value;
					this.SendPropertyChanged("LoggerWareDatabaseIndex");
				}
			}
		}
		
        /// <summary>
        /// EmitDefaultValue=false, together with the null the getter returns while serializing,
        /// lets a set that was never loaded be left out of the output.
        /// </summary>
        [DataMember(Order = 11, EmitDefaultValue = false)]
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MeterModel_Meter", Storage="_Meters", ThisKey="ID", OtherKey="MeterModelID")]
		public EntitySet<Meter> Meters
		{
			get
			{
				// An unloaded set is reported as null rather than handed to the serializer, whose
				// enumeration would otherwise make the set fetch its rows.
				if ((this.serializing && (this._Meters.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._Meters;
			}
			set
			{
				// Assign replaces the set's contents, so the callbacks registered in Initialize
				// clear MeterModel on each removed Meter and set it on each added one.
				this._Meters.Assign(value);
			}
		}

        [DataMember(Order = 12, EmitDefaultValue = false)]
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MeterModel_MeterModelTransmitterModel", Storage="_MeterModelTransmitterModels", ThisKey="ID", OtherKey="MeterModelID")]
		public EntitySet<MeterModelTransmitterModel> MeterModelTransmitterModels
		{
			get
			{
				if ((this.serializing && (this._MeterModelTransmitterModels.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._MeterModelTransmitterModels;
			}
			set
			{
				this._MeterModelTransmitterModels.Assign(value);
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
		/// Runs when a Meter joins _Meters; raising PropertyChanging first marks this model as
		/// changing before the child's back reference is pointed here.
		/// </summary>
		private void attach_Meters(Meter entity)
		{
			this.SendPropertyChanging();
			entity.MeterModel = this;
		}
		
		/// <summary>
		/// Runs when a Meter leaves _Meters; clearing the child's MeterModel keeps both ends of the
		/// association in agreement.
		/// </summary>
		private void detach_Meters(Meter entity)
		{
			this.SendPropertyChanging();
			entity.MeterModel = null;
		}

		/// <summary>
		/// Same pattern as attach_Meters, for the transmitter-model link rows.
		/// </summary>
		private void attach_MeterModelTransmitterModels(MeterModelTransmitterModel entity)
		{
			this.SendPropertyChanging();
			entity.MeterModel = this;
		}
		
		private void detach_MeterModelTransmitterModels(MeterModelTransmitterModel entity)
		{
			this.SendPropertyChanging();
			entity.MeterModel = null;
		}
		
		/// <summary>
		/// Both sets must exist before either property is read or assigned, which is why the
		/// constructor and OnDeserializing both call this.
		/// </summary>
		private void Initialize()
		{
			this._Meters = new EntitySet<Meter>(new Action<Meter>(this.attach_Meters), new Action<Meter>(this.detach_Meters));
			this._MeterModelTransmitterModels = new EntitySet<MeterModelTransmitterModel>(new Action<MeterModelTransmitterModel>(this.attach_MeterModelTransmitterModels), new Action<MeterModelTransmitterModel>(this.detach_MeterModelTransmitterModels));
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [global::System.Runtime.Serialization.OnDeserializing]
        public void OnDeserializing(StreamingContext context)
		{
			// The DataContract serializer does not run the constructor, so without this call both
			// sets would be null when their members are assigned.
			this.Initialize();
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[global::System.Runtime.Serialization.OnSerializing]
		public void OnSerializing(StreamingContext context)
		{
			this.serializing = true;
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[global::System.Runtime.Serialization.OnSerialized]
		public void OnSerialized(StreamingContext context)
		{
			this.serializing = false;
		}

        /// <summary>
        /// Builds the three lookup tables from the MeterModel rows of dataContext and keeps them
        /// for the life of the process.
        /// </summary>
        public static void LoadList(TapWatchDataContext dataContext)
        {
            // Only ListByRdlId is checked, so a load where every row has a null
            // LoggerWareDatabaseIndex leaves it empty, and the next call rebuilds all three tables
            // from scratch.
            if (ListByRdlId != null && ListByRdlId.Count > 0 || dataContext == null)
                return;

            ListByRdlId = new Dictionary<short, MeterModel>();
            ListById = new Dictionary<System.Guid, MeterModel>();
            ListByName = new Dictionary<string, MeterModel>();

	        foreach (MeterModel meterModel in dataContext.MeterModels)
	        {
	            // A null LoggerWareDatabaseIndex gives DefaultRdlId, and the model is left out of
	            // ListByRdlId. In an unchecked context, values outside the short range wrap, so
	            // 70000 becomes 4464.
	            // If a row throws, the tables keep the rows added so far, and later calls return
	            // early once any entry exists.
	            meterModel.RdlId = (short) meterModel.LoggerWareDatabaseIndex.GetValueOrDefault(DefaultRdlId);

                // ContainsKey before each Add makes the first row with a given key win and keeps a
                // duplicate from throwing.
                if (meterModel.LoggerWareDatabaseIndex.HasValue && !ListByRdlId.ContainsKey(meterModel.RdlId)) ListByRdlId.Add(meterModel.RdlId, meterModel);
                if (!ListById.ContainsKey(meterModel.ID)) ListById.Add(meterModel.ID, meterModel);
                if (!ListByName.ContainsKey(meterModel.Name)) ListByName.Add(meterModel.Name, meterModel);
	        }
        }

        /// <summary>
        /// Returns the stored RdlId for a loaded ID, and DefaultRdlId for a null ID, for tables not
        /// yet loaded or for an ID not in ListById; a model loaded with a null
        /// LoggerWareDatabaseIndex comes back as 25 even though ListByRdlId lacks it.
        /// </summary>
        public static short GetRdlId(System.Guid? id)
        {
            return !id.HasValue || ListByRdlId == null || ListById.Count < 1 || !ListById.ContainsKey((System.Guid)id)
                ? DefaultRdlId 
                : ListById[(System.Guid)id].RdlId;
        }

        public static System.Guid? GetId(short id)
        {
            // The conditional picks the key, not the result: 0 or an index not in ListByRdlId both
            // fall back to DefaultRdlId, so GetId(0) returns the ID of the model loaded under 25,
            // and that entry must be present.
            return ListByRdlId[id != 0 && ListByRdlId != null && ListByRdlId.Count >= 1 && ListByRdlId.ContainsKey(id)
                ? id
                : DefaultRdlId].ID;
        }

        /// <summary>
        /// Needs a non-null name and a completed LoadList; an unknown name resolves through
        /// GetId(DefaultRdlId), giving the same model an unknown index gets.
        /// </summary>
        public static System.Guid? GetId(string name)
        {
            return ListByName.ContainsKey(name) 
                ? ListByName[name].ID  
                : GetId(DefaultRdlId);
        }

        /// <summary>
        /// Private, so LoadList is the only place that sets it.
        /// </summary>
        private short RdlId { get { return rdlId; } set { rdlId = value; } }
	}
}
