/*
 * Maps a transmitter model row for LINQ to SQL and DataContract serialization. It keeps static
 * lookup tables of all loaded models so callers can translate between a model's Guid, name, system
 * code and a short index taken from LoggerWareDatabaseIndex. LoadList must run once with a data
 * context before the lookup methods; it fills all four dictionaries together. Most lookups fall
 * back to the model whose index is 0 when a key is missing. The instance side uses the same
 * change-notification pattern and owns two EntitySets whose attach and detach callbacks set each
 * child's back-reference, while a serializing flag makes unloaded child sets serialize as absent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
    [TableAttribute(Name = "")]
    [DataContract]
    public class TransmitterModel : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Key 0 means "no index" in GetRdlId and also selects the fallback model that GetId,
        /// GetIdBySystemCode and GetNameById return on a miss. One model must carry
        /// LoggerWareDatabaseIndex 0 for those fallbacks to work.
        /// </summary>
        public const short DefaultRdlId = 0;

        /// <summary>
        /// These are process-wide caches filled only by LoadList and never cleared in this class.
        /// ListByRdlId holds only models with a non-null index.
        /// </summary>
        public static Dictionary<short, TransmitterModel> ListByRdlId ;
        public static Dictionary<Guid, TransmitterModel> ListById ;
        public static Dictionary<String, TransmitterModel> ListByName ;

        /// <summary>
        /// This is private, so system codes are reachable only through GetIdBySystemCode.
        /// </summary>
        private static Dictionary<String, TransmitterModel> ListBySystemCode ;

        private Guid _ID;
        private string _Name;
        private Nullable<DateTime> _Created;
        private string _CreatedBy;
        private Nullable<DateTime> _Modified;
        private string _ModifiedBy;
        private string _TapWatch2Index;
        private int _PulsesPerCount;
        private string _SystemCode;
        private Nullable<int> _LoggerWareDatabaseIndex;
        private EntitySet<Transmitter> _Transmitters;
        private EntitySet<MeterModelTransmitterModel> _MeterModelTransmitterModels;

        [ColumnAttribute(IsPrimaryKey = true, Storage = "_ID", DbType = "UniqueIdentifier NOT NULL")]
        [DataMember(Order = 1)]
        public Guid ID
        {
            get { return this._ID; }
            set
            {
                if (this._ID != value)
                {
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                }
            }
        }

        [ColumnAttribute(Storage = "_Name", DbType = "NVarChar(100) NOT NULL", CanBeNull = false)]
        [DataMember(Order = 2)]
        public string Name
        {
            get { return this._Name; }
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

        [DataMember(Order = 3)]
        [ColumnAttribute(Storage = "_Created", DbType = "DateTime")]
        public Nullable<DateTime> Created
        {
            get { return this._Created; }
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

        [ColumnAttribute(Storage = "_CreatedBy")]
        [DataMember(Order = 4)]
        public string CreatedBy
        {
            get { return this._CreatedBy; }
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
        [ColumnAttribute(Storage = "_Modified", DbType = "DateTime")]
        public Nullable<DateTime> Modified
        {
            get { return this._Modified; }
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

        [ColumnAttribute(Storage = "_ModifiedBy")]
        [DataMember(Order = 6)]
        public string ModifiedBy
        {
            get { return this._ModifiedBy; }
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

        [ColumnAttribute(Storage = "_TapWatch2Index")]
        [DataMember(Order = 7)]
        public string TapWatch2Index
        {
            get { return this._TapWatch2Index; }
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

        [DataMember(Order = 8)]
        [ColumnAttribute(Storage = "_PulsesPerCount")]
        public int PulsesPerCount
        {
            get { return this._PulsesPerCount; }
            set
            {
                if ((this._PulsesPerCount != value))
                {
                    this.SendPropertyChanging();
                    this._PulsesPerCount = value;
                    this.SendPropertyChanged("PulsesPerCount");
                }
            }
        }

        [ColumnAttribute(Storage = "_SystemCode")]
        [DataMember(Order = 9)]
        public string SystemCode
        {
            get { return this._SystemCode; }
            set
            {
                if ((this._SystemCode != value))
                {
                    this.SendPropertyChanging();
                    this._SystemCode = value;
                    this.SendPropertyChanged("SystemCode");
                }
            }
        }

        [DataMember(Order = 10)]
        [ColumnAttribute(Storage = "_LoggerWareDatabaseIndex")]
        public Nullable<int> LoggerWareDatabaseIndex
        {
            get { return this._LoggerWareDatabaseIndex; }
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

        [AssociationAttribute(Name = "TransmitterModel_Transmitter", Storage = "_Transmitters", ThisKey = "ID", OtherKey = "TransmitterModelID")]
        [DataMember(Order = 11, EmitDefaultValue = false)]
        public EntitySet<Transmitter> Transmitters
        {
            get
            {
                // While serializing, an unloaded set reads as null, so EmitDefaultValue = false
                // leaves it out and no deferred load is triggered. At any other time the set
                // itself is returned.
                if (serializing && !this._Transmitters.HasLoadedOrAssignedValues)
                    return null;
                return this._Transmitters;
            }
            set
            {
                // Assign replaces the contents of the existing set rather than the set object, so
                // the attach and detach callbacks stay wired.
                this._Transmitters.Assign(value);
            }
        }

        [AssociationAttribute(Name = "TransmitterModel_MeterModelTransmitterModel", Storage = "_MeterModelTransmitterModels", ThisKey = "ID", OtherKey = "TransmitterModelID")]
        [DataMember(Order = 12, EmitDefaultValue = false)]
        public EntitySet<MeterModelTransmitterModel> MeterModelTransmitterModels
        {
            get
            {
                // This follows the same null-while-serializing rule as Transmitters.
                if (serializing && !this._MeterModelTransmitterModels.HasLoadedOrAssignedValues)
                    return null;
                return this._MeterModelTransmitterModels;
            }
            set
            {
                this._MeterModelTransmitterModels.Assign(value);
            }
        }

        /// <summary>
        /// This is neither a column nor a data member and is set only by LoadList, so a model
        /// obtained any other way, including by deserialization, reports 0.
        /// </summary>
        private short RdlId { get; set; }

        static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        public TransmitterModel()
        {
            Initialize();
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
        /// EntitySet calls this when a Transmitter is added, and it points the child's
        /// TransmitterModel back at this model.
        /// </summary>
        private void attach_Transmitters(Transmitter entity)
        {
            this.SendPropertyChanging();
            entity.TransmitterModel = this;
        }

        private void detach_Transmitters(Transmitter entity)
        {
            this.SendPropertyChanging();
            entity.TransmitterModel = null;
        }

        /// <summary>
        /// The child's TransmitterModel setter also copies this model's ID into TransmitterModelID,
        /// so adding a link row here fixes its foreign key.
        /// </summary>
        private void attach_MeterModelTransmitterModels(MeterModelTransmitterModel entity)
        {
            this.SendPropertyChanging();
            entity.TransmitterModel = this;
        }

        /// <summary>
        /// Setting the child's TransmitterModel to null also resets its TransmitterModelID to
        /// Guid.Empty.
        /// </summary>
        private void detach_MeterModelTransmitterModels(MeterModelTransmitterModel entity)
        {
            this.SendPropertyChanging();
            entity.TransmitterModel = null;
        }

        /// <summary>
        /// This runs from the constructor and before deserialization, since the serializer skips
        /// constructors and the sets would otherwise have no callbacks.
        /// </summary>
        private void Initialize()
        {
            this._Transmitters = new EntitySet<Transmitter>(new Action<Transmitter>(this.attach_Transmitters), new Action<Transmitter>(this.detach_Transmitters));
            this._MeterModelTransmitterModels = new EntitySet<MeterModelTransmitterModel>(new Action<MeterModelTransmitterModel>(this.attach_MeterModelTransmitterModels), new Action<MeterModelTransmitterModel>(this.detach_MeterModelTransmitterModels));
        }

        public static void LoadList(TapWatchDataContext dataContext)
        {
            // LoadList loads only once: a populated ListByRdlId or a null context returns at once.
            // If no model has an index, ListByRdlId stays empty and the next call rebuilds all
            // four tables.
            if ((ListByRdlId != null && ListByRdlId.Count > 0) || dataContext == null)
                return;

            ListByRdlId  = new Dictionary<short, TransmitterModel>();
            ListById     = new Dictionary<Guid, TransmitterModel>();
            ListByName   = new Dictionary<String, TransmitterModel>();
            ListBySystemCode = new Dictionary<String, TransmitterModel>();

            foreach (TransmitterModel t in dataContext.TransmitterModels)
            {
                // Without overflow checking the cast keeps only the low 16 bits, e.g. 70000
                // becomes 4464. A model with a null index keeps RdlId 0 and is left out of ListByRdlId.
                if (t.LoggerWareDatabaseIndex != null)  t.RdlId = (short)t.LoggerWareDatabaseIndex;
                               
                // Indexes that differ by 65536 map to the same RdlId, for example 5 and 65541, and
                // the second Add then throws.
                if (t.LoggerWareDatabaseIndex != null)  ListByRdlId.Add(t.RdlId, t);
                // Dictionary.Add throws on a duplicate key, and ListBySystemCode.Add throws on a
                // null SystemCode. Each model's ID, Name, SystemCode and non-null index must
                // therefore be unique.
                ListById.Add(t.ID, t);
                ListByName.Add(t.Name, t);
                ListBySystemCode.Add(t.SystemCode, t);
            }
        }

        public static short GetRdlId(Guid? id)
        {
            // ListByRdlId is tested only to tell whether LoadList has run; the lookup itself uses
            // ListById. A known model with a null index also yields 0, the same as an unknown id.
            if (id == null || ListByRdlId == null || ListByRdlId.Count < 1 || ! ListById.ContainsKey((Guid)id))  
                return DefaultRdlId;
            return ListById[(Guid)id].RdlId ;                       
        }

        public static Guid GetIdBySystemCode(String name)
        {
            // A null, empty or unknown code returns the index-0 model's ID. That fallback needs
            // LoadList to have run and such a model to exist, otherwise the indexer throws.
            if (String.IsNullOrEmpty(name) || ListBySystemCode == null || ListBySystemCode.Count < 1 || !ListBySystemCode.ContainsKey(name))
                return  ListByRdlId[DefaultRdlId].ID;
            return ListBySystemCode[name].ID;
        }

        public static Guid? GetId(short id)
        {
            // Index 0 takes the fallback branch, which yields the same model a direct lookup
            // would. For example, GetId(7) with no model at index 7 returns the index-0 model's
            // ID. Both branches return a Guid, so the result is never null here.
            if (id == DefaultRdlId || ListByRdlId == null || ListByRdlId.Count < 1 || !ListByRdlId.ContainsKey(id))
                return ListByRdlId[DefaultRdlId].ID  ;
            return ListByRdlId[id].ID  ;
        }

        public static Guid GetId(String name)
        {
            // Names match through the dictionary's default comparer, which is case-sensitive, and
            // an unknown name falls back to the index-0 model.
            if (ListByName.ContainsKey(name))
                return ListByName[name].ID;
            return GetId(DefaultRdlId).Value  ;
        }

        public static String GetNameById(Guid? transmitterModelId)
        {
            // An id for which IsNullOrEmpty holds and an id missing from ListById both give the
            // index-0 model's name.
            if (transmitterModelId.IsNullOrEmpty() ) 
                return ListByRdlId[DefaultRdlId].Name  ;
            if (ListById.ContainsKey(transmitterModelId.Value) )             
                return ListById[transmitterModelId.Value].Name ;
            return ListByRdlId[DefaultRdlId].Name ;
        }

        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        /// <summary>
        /// This is true only between OnSerializing and OnSerialized for this instance, and it is
        /// read by the two collection getters.
        /// </summary>
        bool serializing;

        [OnSerializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            serializing = true;
        }

        [OnSerialized]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            serializing = false;
        }
    }
}
