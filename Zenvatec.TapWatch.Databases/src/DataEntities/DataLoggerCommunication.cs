/*
 * Maps a stored record of a data logger communication for LINQ to SQL and DataContract
 * serialization, and ties each record to one Property row through the PropertyID foreign key. Each
 * column setter acts only when the value differs: it raises PropertyChanging, stores the value,
 * then raises PropertyChanged, which is how a tracking context notices edits. The Property
 * association keeps three things in step: the EntityRef, the parent's DataLoggerCommunications
 * collection and the PropertyID key. Initialize resets that EntityRef and is run both by the
 * constructor and before DataContract deserialization, since the serializer does not call
 * constructors.
 */
namespace Zenvatec.TapWatch.Databases.DataEntities {
   using System;
   using System.Data.Linq;
   using System.Data.Linq.Mapping;
   using System.Collections.Generic;
   using System.Linq.Expressions;
   using System.ComponentModel;
   using System.Runtime.CompilerServices;
   using System.Runtime.Serialization;
   
   
   /// <summary>
   /// The table takes the class name, as CacheDB's indexes and foreign keys name it.
   /// </summary>
   [global::System.Data.Linq.Mapping.TableAttribute(Name="")]
   [DataContractAttribute()]
   public class DataLoggerCommunication : INotifyPropertyChanging, INotifyPropertyChanged {
      
      /// <summary>
      /// Primary key; it reads Guid.Empty until assigned, so two new, unsaved records share the
      /// same key value.
      /// </summary>
      private System.Guid _ID;
      
      /// <summary>
      /// Foreign key matching Property.ID; the Property setter writes this field directly, so it
      /// can change without a PropertyID notification of its own.
      /// </summary>
      private System.Guid _PropertyID;
      
      private System.Nullable<System.DateTime> _Created;
      
      private System.Nullable<System.DateTime> _Modified;
      
      private string _Version;
      
      private string _CreatedBy;
      
      private string _ModifiedBy;
      
      /// <summary>
      /// Not nullable, so a record whose Received was never set holds DateTime.MinValue.
      /// </summary>
      private System.DateTime _Received;
      
      private string _Source;
      
      /// <summary>
      /// Holds the loaded or assigned parent; its HasLoadedOrAssignedValue decides whether
      /// PropertyID may still be set directly.
      /// </summary>
      private EntityRef<Property> _Property;
      
    // A static variable that we can use to reuse lots of EventArgs that never change.
    private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);
    
    #pragma warning disable 0067
    public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
    
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    #pragma warning restore 0067
    #region Constructors
    /// <summary>
    /// Runs Initialize so a new record starts with no parent loaded or assigned.
    /// </summary>
    public DataLoggerCommunication()
    {
        Initialize();
    }
    #endregion
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", IsPrimaryKey=true)]
    [DataMemberAttribute(Order = 1)]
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
    [DataMemberAttribute(Order = 2)]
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
          // Once a parent is loaded or assigned, changing only the key would put key and reference
          // out of step, so LINQ to SQL's ForeignKeyReferenceAlreadyHasValueException is thrown
          // instead; to move the record to another parent, assign Property.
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
    
    /// <summary>
    /// UpdateCheck.Never keeps Created and Modified out of the optimistic concurrency check, so a
    /// change made to them elsewhere does not make this record's update fail.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Created", UpdateCheck=UpdateCheck.Never)]
    [DataMemberAttribute(Order = 3)]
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
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Modified", UpdateCheck=UpdateCheck.Never)]
    [DataMemberAttribute(Order = 4)]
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
    
    /// <summary>
    /// Content reads and writes the _Version field, which is also the column's storage, while the
    /// change notification carries the name Content.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Version")]
    [DataMemberAttribute(Order = 5)]
    public string Content
    {
      get
      {
        return this._Version;
      }
      set
      {
        if ((this._Version != value))
        {
          this.SendPropertyChanging();
          this._Version = value;
          this.SendPropertyChanged("Content");
        }
      }
    }
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedBy")]
    [DataMemberAttribute(Order = 6)]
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
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedBy")]
    [DataMemberAttribute(Order = 7)]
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
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Received")]
    [DataMemberAttribute(Order = 8)]
    public System.DateTime Received
    {
      get
      {
        return this._Received;
      }
      set
      {
        if ((this._Received != value))
        {
          this.SendPropertyChanging();
          this._Received = value;
          this.SendPropertyChanged("Received");
        }
      }
    }
    
    /// <summary>
    /// CanBeNull=false tells LINQ to SQL the column holds no null, but the setter itself accepts
    /// null, so any null check happens outside this class.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Source", CanBeNull=false)]
    [DataMemberAttribute(Order = 9)]
    public string Source
    {
      get
      {
        return this._Source;
      }
      set
      {
        if ((this._Source != value))
        {
          this.SendPropertyChanging();
          this._Source = value;
          this.SendPropertyChanged("Source");
        }
      }
    }
    
    /// <summary>
    /// ThisKey PropertyID pairs with OtherKey ID on Property; the association has no DataMember, so
    /// a serialized record carries only PropertyID and not the parent.
    /// </summary>
    [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Property_DataLoggerCommunication", Storage="_Property", ThisKey="PropertyID", OtherKey="ID", IsForeignKey=true)]
    public Property Property
    {
      get
      {
        return this._Property.Entity;
      }
      set
      {
        Property previousValue = this._Property.Entity;
        // The second test lets an assignment through while nothing is loaded; for example, setting
        // null on a fresh record still runs and leaves PropertyID as Guid.Empty.
        if (((previousValue != value) 
                    || (this._Property.HasLoadedOrAssignedValue == false)))
        {
          this.SendPropertyChanging();
          if ((previousValue != null))
          {
            // Clearing the reference before Remove means that if the old parent's collection calls
            // back into this setter, that call finds null equal to null with a value already
            // assigned and returns at once.
            this._Property.Entity = null;
            previousValue.DataLoggerCommunications.Remove(this);
          }
          // Assigning before Add likewise makes any callback from the new parent's collection find
          // previousValue equal to value and stop.
          this._Property.Entity = value;
          if ((value != null))
          {
            value.DataLoggerCommunications.Add(this);
            // Writes the field rather than PropertyID, because the PropertyID setter would throw
            // now that a reference is assigned.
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
    
    /// <summary>
    /// default(EntityRef&lt;Property&gt;) means nothing loaded or assigned, the state the
    /// PropertyID setter needs before it accepts a key.
    /// </summary>
    private void Initialize()
    {
        this._Property = default(EntityRef<Property>);
    }
    
    [EditorBrowsable(EditorBrowsableState.Never)]
    [OnDeserializing]
    public void OnDeserializing(StreamingContext context) {
        Initialize();
    }
    
    /// <summary>
    /// One shared args object with an empty name serves every property, so a handler cannot tell
    /// which property is about to change.
    /// </summary>
    protected virtual void SendPropertyChanging() {
        if ((this.PropertyChanging != null)) {
            this.PropertyChanging(this, emptyChangingEventArgs);
        }
    }
    
    protected virtual void SendPropertyChanged(String propertyName) {
        if ((this.PropertyChanged != null)) {
            this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
  }
}
#pragma warning restore 1591
