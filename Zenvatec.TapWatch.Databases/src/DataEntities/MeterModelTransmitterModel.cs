/*
 * Maps one row of a link table that pairs a meter model with a transmitter model, for both LINQ to
 * SQL and DataContract serialization. Each scalar setter raises PropertyChanging before and
 * PropertyChanged after a real change, so a change-tracking context can record the old value. The
 * two Guid key columns and the two EntityRef associations hold the same link in two forms. The
 * association setters write the key fields directly and add or remove this row in the other side's
 * MeterModelTransmitterModels collection. The key setters refuse to run once an association is
 * loaded or assigned, and Initialize must run at construction and before deserialization so the
 * EntityRefs start empty.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
    [TableAttribute(Name = "")]
    [DataContract]
    public class MeterModelTransmitterModel : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private Guid _ID;
        private Guid _MeterModelID;
        private Guid _TransmitterModelID;
        private Nullable<DateTime> _Created;
        private string _CreatedBy;
        private Nullable<DateTime> _Modified;
        private string _ModifiedBy;
        /// <summary>
        /// HasLoadedOrAssignedValue on these tells the key setters whether the link is already
        /// fixed by an entity.
        /// </summary>
        private EntityRef<MeterModel> _MeterModel;
        private EntityRef<TransmitterModel> _TransmitterModel;

        [ColumnAttribute(Storage = "_ID", DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        [DataMember(Order = 1)]
        public Guid ID
        {
            get
            {
                return this._ID;
            }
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

        [ColumnAttribute(Storage = "_MeterModelID")]
        [DataMember(Order = 2)]
        public Guid MeterModelID
        {
            get
            {
                return this._MeterModelID;
            }
            set
            {
                if ((this._MeterModelID != value))
                {
                    // Once the MeterModel entity is loaded or assigned, the key must follow it, so
                    // changing the key alone throws ForeignKeyReferenceAlreadyHasValueException.
                    // Set MeterModel instead, which writes _MeterModelID itself.
                    if (this._MeterModel.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._MeterModelID = value;
                    this.SendPropertyChanged("MeterModelID");
                }
            }
        }

        [ColumnAttribute(Storage = "_TransmitterModelID")]
        [DataMember(Order = 3)]
        public Guid TransmitterModelID
        {
            get
            {
                return this._TransmitterModelID;
            }
            set
            {
                if ((this._TransmitterModelID != value))
                {
                    // This is the same rule as MeterModelID: with a TransmitterModel entity in
                    // place, only the TransmitterModel property may change this key.
                    if (this._TransmitterModel.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._TransmitterModelID = value;
                    this.SendPropertyChanged("TransmitterModelID");
                }
            }
        }


        [ColumnAttribute(Storage = "_Created", DbType = "DateTime")]
        [DataMember(Order = 4)]
        public Nullable<DateTime> Created
        {
            get
            {
                return this._Created;
            }
            set
            {
                // Lifted != on Nullable<DateTime> treats two nulls as equal, so writing null over
                // null raises no events.
                if ((this._Created != value))
                {
                    this.SendPropertyChanging();
                    this._Created = value;
                    this.SendPropertyChanged("Created");
                }
            }
        }

        [ColumnAttribute(Storage = "_CreatedBy")]
        [DataMember(Order = 5)]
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

        [ColumnAttribute(Storage = "_Modified", DbType = "DateTime")]
        [DataMember(Order = 6)]
        public Nullable<DateTime> Modified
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

        [ColumnAttribute(Storage = "_ModifiedBy")]
        [DataMember(Order = 7)]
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


        /// <summary>
        /// Ties MeterModelID to MeterModel.ID; the setter keeps the entity, the key column and the
        /// other side's collection in step.
        /// </summary>
        [AssociationAttribute(Name = "MeterModel_MeterModelTransmitterModel", Storage = "_MeterModel", ThisKey = "MeterModelID", OtherKey = "ID", IsForeignKey = true)]
        public MeterModel MeterModel
        {
            get
            {
                return this._MeterModel.Entity;
            }
            set
            {
                MeterModel previousValue = this._MeterModel.Entity;
                // This also runs when the value is unchanged but the reference was never loaded or
                // assigned. For example, setting null on a new row marks the reference assigned
                // and resets MeterModelID to Guid.Empty.
                if (((previousValue != value)
                            || (this._MeterModel.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The reference is cleared before Remove and assigned before Add, for the
                        // same re-entry reason given for TransmitterModel below.
                        this._MeterModel.Entity = null;
                        previousValue.MeterModelTransmitterModels.Remove(this);
                    }
                    this._MeterModel.Entity = value;
                    if ((value != null))
                    {
                        value.MeterModelTransmitterModels.Add(this);
                        // The field is written directly because the MeterModelID setter would
                        // throw here, since the reference was just assigned.
                        this._MeterModelID = value.ID;
                    }
                    else
                    {
                        // Removing the link zeroes the key rather than leaving the old ID behind.
                        this._MeterModelID = default(Guid);
                    }
                    this.SendPropertyChanged("MeterModel");
                }
            }
        }

        [AssociationAttribute(Name = "TransmitterModel_MeterModelTransmitterModel", Storage = "_TransmitterModel", ThisKey = "TransmitterModelID", OtherKey = "ID", IsForeignKey = true)]
        public TransmitterModel TransmitterModel
        {
            get
            {
                return this._TransmitterModel.Entity;
            }
            set
            {
                TransmitterModel previousValue = this._TransmitterModel.Entity;
                if (((previousValue != value)
                            || (this._TransmitterModel.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The reference is cleared before Remove because removing from the old
                        // TransmitterModel's set runs its detach callback, which sets this
                        // property to null. With the reference already null, that nested call sees
                        // previousValue == value on an assigned reference and does nothing.
                        this._TransmitterModel.Entity = null;
                        previousValue.MeterModelTransmitterModels.Remove(this);
                    }
                    // The reference is assigned before Add for the same reason. Add runs the new
                    // model's attach callback, which sets this property to that same model, so the
                    // nested call is a no-op.
                    this._TransmitterModel.Entity = value;
                    if ((value != null))
                    {
                        value.MeterModelTransmitterModels.Add(this);
                        this._TransmitterModelID = value.ID;
                    }
                    else
                    {
                        this._TransmitterModelID = default(Guid);
                    }
                    this.SendPropertyChanged("TransmitterModel");
                }
            }
        }

        /// <summary>
        /// One args object is shared by every PropertyChanging event of every property, so no
        /// allocation happens per change.
        /// </summary>
        static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        public MeterModelTransmitterModel()
        {
            this.Initialize();
        }

        /// <summary>
        /// This is raised before every field write, including the key writes inside the association
        /// setters.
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
        /// EntityRef is a struct, so default() gives a reference with nothing loaded or assigned,
        /// the state the key guards expect on a fresh row.
        /// </summary>
        private void Initialize()
        {
            this._MeterModel = default(EntityRef<MeterModel>);
            this._TransmitterModel = default(EntityRef<TransmitterModel>);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            // DataContractSerializer does not run the constructor, so this gives a deserialized
            // row the same empty references a constructed one gets.
            this.Initialize();
        }

    }
}
