/*
 * Maps one row of an access-key table to a LINQ to SQL entity that can also be sent through a
 * DataContract serializer. Each scalar property setter compares the new value with the stored one
 * and, only when it differs, raises PropertyChanging before the write and PropertyChanged after
 * it; this is how a DataContext's change tracker learns what to update. Child AccessKeyProperty
 * rows hang off an EntitySet whose attach and detach callbacks point each child's AccessKey
 * reference at this key or clear it. Construction and deserialization both run Initialize, which
 * builds that set and gives the key a fresh ID. The serialization callbacks toggle a flag so that
 * unloaded children are left out of the output.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
    [DataContract]
    [Table(Name = "")]
    public class AccessKey : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Supporting Variables

        /// <summary>
        /// True only between the OnSerializing and OnSerialized callbacks. The AccessKeyProperties
        /// getter reads it so that it does not touch an unloaded child set while an instance is
        /// being serialized.
        /// </summary>
        private bool serializing;

        /// <summary>
        /// Created in Initialize rather than in a field initializer, because the DataContract
        /// serializer skips constructors and field initializers. OnDeserializing relies on this to
        /// recreate the set.
        /// </summary>
        private EntitySet<AccessKeyProperty> _AccessKeyProperties;

        #endregion

        /// <summary>
        /// Runs Initialize, so every new key starts with an empty child set and a freshly generated
        /// ID.
        /// </summary>
        public AccessKey()
        {
            Initialize();
        }

        #region Entity Properties

        private Guid _ID;

        /// <summary>
        /// Primary key. A new instance gets a Guid from OnCreated. A deserialized instance first
        /// gets one from Initialize, and the serializer then replaces it with the serialized value
        /// through this setter, which raises both events.
        /// </summary>
        [DataMember(Order = 1)]
        [Column(Storage = "_ID", DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public Guid ID
        {
            get
            {
                return _ID;
            }
            set
            {
                if (_ID != value)
                {
                    SendPropertyChanging();
                    _ID = value;
                    SendPropertyChanged("ID");
                }
            }
        }

        private Nullable<DateTime> _Created = default(Nullable<DateTime>);

        /// <summary>
        /// UpdateCheck.Never keeps Created out of the optimistic-concurrency comparison that LINQ
        /// to SQL adds to UPDATE and DELETE statements. A differing timestamp in the database
        /// therefore does not by itself cause a change conflict; Modified is treated the same way.
        /// </summary>
        [DataMember(Order = 2)]
        [Column(Storage = "_Created", DbType = "DateTime", UpdateCheck = UpdateCheck.Never)]
        public Nullable<DateTime> Created
        {
            get
            {
                return _Created;
            }
            set
            {
                // Lifted comparison on Nullable<DateTime>. Null to null is no change, but null to
                // a date, or a date to null, counts as a change and raises both events.
                if (_Created != value)
                {
                    SendPropertyChanging();
                    _Created = value;
                    SendPropertyChanged("Created");
                }
            }
        }

        private Nullable<DateTime> _Modified = default(Nullable<DateTime>);

        [DataMember(Order = 3)]
        [Column(Storage = "_Modified", DbType = "DateTime", UpdateCheck = UpdateCheck.Never)]
        public Nullable<DateTime> Modified
        {
            get
            {
                return _Modified;
            }
            set
            {
                if (_Modified != value)
                {
                    SendPropertyChanging();
                    _Modified = value;
                    SendPropertyChanged("Modified");
                }
            }
        }

        private string _UserName;

        /// <summary>
        /// The property is named FullName but is stored in _UserName. The Column attribute gives no
        /// Name, so LINQ to SQL maps it to a column named after the property. CanBeNull = false
        /// marks the column non-nullable to LINQ to SQL, but the setter itself still accepts null.
        /// </summary>
        [DataMember(Order = 4)]
        [Column(Storage = "_UserName", CanBeNull = false)]
        public string FullName
        {
            get
            {
                return _UserName;
            }
            set
            {
                // String != compares contents, so assigning an equal string instance raises no
                // events.
                if (_UserName != value)
                {
                    SendPropertyChanging();
                    _UserName = value;
                    SendPropertyChanged("FullName");
                }
            }
        }

        private string _CompanyName;

        [DataMember(Order = 5)]
        [Column(Storage = "_CompanyName", CanBeNull = false)]
        public string CompanyName
        {
            get
            {
                return _CompanyName;
            }
            set
            {
                if (_CompanyName != value)
                {
                    SendPropertyChanging();
                    _CompanyName = value;
                    SendPropertyChanged("CompanyName");
                }
            }
        }

        private string _Role;

        [DataMember(Order = 6)]
        [Column(Storage = "_Role", CanBeNull = false)]
        public string Role
        {
            get
            {
                return _Role;
            }
            set
            {
                if (_Role != value)
                {
                    SendPropertyChanging();
                    _Role = value;
                    SendPropertyChanged("Role");
                }
            }
        }

        private Nullable<DateTime> _ValidUntil;

        /// <summary>
        /// Exposed as Expires but stored in _ValidUntil. With no DbType given, LINQ to SQL infers
        /// the column type from Nullable&lt;DateTime&gt;.
        /// </summary>
        [DataMember(Order = 7)]
        [Column(Storage = "_ValidUntil")]
        public Nullable<DateTime> Expires
        {
            get
            {
                return _ValidUntil;
            }
            set
            {
                if (_ValidUntil != value)
                {
                    SendPropertyChanging();
                    _ValidUntil = value;
                    SendPropertyChanged("Expires");
                }
            }
        }

        private Guid _NetworkKey;

        /// <summary>
        /// A non-nullable Guid column with no DbType. Unlike ID, it is not part of the primary key,
        /// and its column type is inferred.
        /// </summary>
        [DataMember(Order = 8)]
        [Column(Storage = "_NetworkKey")]
        public Guid NetworkKey
        {
            get
            {
                return _NetworkKey;
            }
            set
            {
                if (_NetworkKey != value)
                {
                    SendPropertyChanging();
                    _NetworkKey = value;
                    SendPropertyChanged("NetworkKey");
                }
            }
        }

        private Guid _SystemKey;

        [DataMember(Order = 9)]
        [Column(Storage = "_SystemKey")]
        public Guid SystemKey
        {
            get
            {
                return _SystemKey;
            }
            set
            {
                if (_SystemKey != value)
                {
                    SendPropertyChanging();
                    _SystemKey = value;
                    SendPropertyChanged("SystemKey");
                }
            }
        }

        private string _Notes;
        [DataMember(Order = 10)]
        [Column(Storage = "_Notes")]
        public string Notes
        {
            get
            {
                return _Notes;
            }
            set
            {
                if (_Notes != value)
                {
                    SendPropertyChanging();
                    _Notes = value;
                    SendPropertyChanged("Notes");
                }
            }
        }

        private Nullable<bool> _AllowIpConnect;

        [DataMember(Order = 11)]
        [Column(Storage = "_AllowIpConnect")]
        public Nullable<bool> AllowIpConnect
        {
            get
            {
                return _AllowIpConnect;
            }
            set
            {
                if (_AllowIpConnect != value)
                {
                    SendPropertyChanging();
                    _AllowIpConnect = value;
                    SendPropertyChanged("AllowIpConnect");
                }
            }
        }

        /// <summary>
        /// EmitDefaultValue = false makes the serializer omit this member whenever the getter
        /// returns null, which is what the getter does for an unloaded set during serialization.
        /// Order 12 places it after every scalar member.
        /// </summary>
        [DataMember(Order = 12, EmitDefaultValue = false)]
        [Association(Name = "AccessKey_AccessKeyProperty", Storage = "_AccessKeyProperties", ThisKey = "ID", OtherKey = "AccessKeyID")]
        public EntitySet<AccessKeyProperty> AccessKeyProperties
        {
            get
            {
                // Enumerating an EntitySet can trigger a deferred load from the database.
                // Returning null while serializing a set that was neither loaded nor assigned
                // avoids that load and keeps the member out of the output. Outside serialization
                // the set itself is returned and loads on demand.
                if (serializing && !_AccessKeyProperties.HasLoadedOrAssignedValues)
                    return null;
                return _AccessKeyProperties;
            }
            set
            {
                // Assign replaces the contents of the existing set rather than the set itself. The
                // attach and detach callbacks wired in Initialize therefore keep firing for items
                // added or removed here.
                _AccessKeyProperties.Assign(value); 
            }
        }

        #endregion

        #region Change-Tracking

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised with one shared argument whose property name is empty. Listeners learn that the
        /// entity is about to change, but not which property.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, AccessKey.emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Parents

        /// <summary>
        /// The EntitySet calls this for each child added. Raising PropertyChanging on this key
        /// comes first, so the change is signalled before the child's AccessKey reference is
        /// pointed here.
        /// </summary>
        private void attach_AccessKeyProperties(AccessKeyProperty entity)
        {
            this.SendPropertyChanging();
            entity.AccessKey = this;
        }

        /// <summary>
        /// The EntitySet calls this for each child removed. It raises PropertyChanging, then sets
        /// the child's AccessKey to null.
        /// </summary>
        private void detach_AccessKeyProperties(AccessKeyProperty entity)
        {
            this.SendPropertyChanging();
            entity.AccessKey = null;
        }

        #endregion

        #region Serialization Cleanup

        private void Initialize()
        {
            // These two delegates tie the set to attach_AccessKeyProperties and
            // detach_AccessKeyProperties. OnCreated runs afterwards, so every call to Initialize
            // also generates a new ID.
            this._AccessKeyProperties = new EntitySet<AccessKeyProperty>(new Action<AccessKeyProperty>(this.attach_AccessKeyProperties), new Action<AccessKeyProperty>(this.detach_AccessKeyProperties));
            OnCreated();
        }

        #region OnDeserializing

        /// <summary>
        /// DataContract deserialization creates the object without running the constructor. This
        /// callback therefore rebuilds the child set before members are read; without it, the
        /// AccessKeyProperties setter would call Assign on a null field.
        /// </summary>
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
            this.serializing = true;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnSerialized]
        public void OnSerialized(StreamingContext context)
        {
            this.serializing = false;
        }

        #endregion

        #endregion

        #region Supporting Functions
        private void OnCreated()
        {
            ID = Guid.NewGuid();
        }

        /// <summary>
        /// MemberwiseClone copies fields only. The copy shares the same EntitySet instance, and so
        /// the same child list, as well as the same event subscribers as the original.
        /// </summary>
        public AccessKey ShallowCopy()
        {
            return (AccessKey)this.MemberwiseClone();
        }

        /// <summary>
        /// A single instance is enough because its content never varies. Being static, it needs no
        /// recreation after deserialization.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        #endregion
    }
}
