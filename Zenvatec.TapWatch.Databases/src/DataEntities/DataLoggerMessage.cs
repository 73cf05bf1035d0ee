/*
 * Maps a logger message row to a LINQ to SQL entity that can also be serialized as a data
 * contract, and ties it to one Property through PropertyID and the Property association. Every
 * column setter compares the new value with the old and raises PropertyChanging, then
 * PropertyChanged, only on a real change. Both the constructor and deserialization go through
 * Initialize, so each instance starts with a fresh ID and a UTC Created stamp before anything else
 * is set. The two Synchronize methods then fill the columns, either from a PgDatabase Exception
 * record or from another DataLoggerMessage.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections.Generic;
using RdlException = Zenvatec.TapWatch.LoggerWare.PgDatabase.Exception;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
   [Table(Name = "")]
   [DataContract]
   public class DataLoggerMessage: INotifyPropertyChanging, INotifyPropertyChanged
   {
      /// <summary>
      /// A single args object with an empty property name is reused for every PropertyChanging
      /// event, so that event never names the property about to change; only PropertyChanged
      /// carries the name.
      /// </summary>
      private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

      private Guid _ID;
      private Guid _PropertyID;
      private DateTime? _Created;
      private DateTime? _Modified;
      private string _Version;
      private DateTime _Received;
      private bool? _IsSystem;
      private string _Description;
      private int? _MarketID;
      private uint? _SequenceNumber;
      private string _SerialNumber;
      private string _Kind;
      private string _Code;

      /// <summary>
      /// Holds the parent Property once it is loaded or assigned; its HasLoadedOrAssignedValue flag
      /// decides whether PropertyID may still be changed directly.
      /// </summary>
      private EntityRef<Property> _Property;

      public DataLoggerMessage()
      {
         Initialize();
      }

      [Column(Storage = "_ID", IsPrimaryKey = true), DataMember(Order = 1)]
      public Guid ID
      {
         get
         {
            return _ID;
         }
         set
         {
            // Assigning the current value returns without raising either event, so repeated
            // Synchronize calls with unchanged data raise no change events for those columns.
            if(_ID != value)
            {
               SendPropertyChanging();
               _ID = value;
               SendPropertyChanged("ID");
            }
         }
      }

      [Column(Storage = "_PropertyID"), DataMember(Order = 2)]
      public Guid PropertyID
      {
         get
         {
            return _PropertyID;
         }
         set
         {
            if(_PropertyID != value)
            {
               // Once the association holds an entity, the key can only change through the
               // Property setter. A differing ID here throws
               // ForeignKeyReferenceAlreadyHasValueException, and this applies to both Synchronize
               // methods as well.
               if(_Property.HasLoadedOrAssignedValue)
               {
                  throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
               }
               SendPropertyChanging();
               _PropertyID = value;
               SendPropertyChanged("PropertyID");
            }
         }
      }

      /// <summary>
      /// UpdateCheck.Never keeps Created and Modified out of the optimistic concurrency check that
      /// LINQ to SQL adds to UPDATE statements.
      /// </summary>
      [Column(Storage = "_Created", UpdateCheck = UpdateCheck.Never), DataMember(Order = 3)]
      public DateTime? Created
      {
         get
         {
            return _Created;
         }
         set
         {
            if(_Created != value)
            {
               SendPropertyChanging();
               _Created = value;
               SendPropertyChanged("Created");
            }
         }
      }

      [Column(Storage = "_Modified", UpdateCheck = UpdateCheck.Never), DataMember(Order = 4)]
      public DateTime? Modified
      {
         get
         {
            return _Modified;
         }
         set
         {
            if(_Modified != value)
            {
               SendPropertyChanging();
               _Modified = value;
               SendPropertyChanged("Modified");
            }
         }
      }

      /// <summary>
      /// Comments is stored in the _Version field, which is the field named as column storage,
      /// while the change notification uses the name Comments.
      /// </summary>
      [Column(Storage = "_Version"), DataMember(Order = 5)]
      public string Comments
      {
         get
         {
            return _Version;
         }
         set
         {
            if(_Version != value)
            {
               SendPropertyChanging();
               _Version = value;
               SendPropertyChanged("Comments");
            }
         }
      }

      [Column(Storage = "_Received"), DataMember(Order = 6)]
      public DateTime Received
      {
         get
         {
            return _Received;
         }
         set
         {
            if(_Received != value)
            {
               SendPropertyChanging();
               _Received = value;
               SendPropertyChanged("Received");
            }
         }
      }

      [Column(Storage = "_IsSystem"), DataMember(Order = 7)]
      public bool? IsSystem
      {
         get
         {
            return _IsSystem;
         }
         set
         {
            if(_IsSystem != value)
            {
               SendPropertyChanging();
               _IsSystem = value;
               SendPropertyChanged("IsSystem");
            }
         }
      }

      [Column(Storage = "_Description"), DataMember(Order = 8)]
      public string Description
      {
         get
         {
            return _Description;
         }
         set
         {
            if(_Description != value)
            {
               SendPropertyChanging();
               _Description = value;
               SendPropertyChanged("Description");
            }
         }
      }

      [Column(Storage = "_MarketID"), DataMember(Order = 9)]
      public int? MarketID
      {
         get
         {
            return _MarketID;
         }
         set
         {
            if(_MarketID != value)
            {
               SendPropertyChanging();
               _MarketID = value;
               SendPropertyChanged("MarketID");
            }
         }
      }

      [Column(Storage = "_SequenceNumber"), DataMember(Order = 10)]
      public uint? SequenceNumber
      {
         get
         {
            return _SequenceNumber;
         }
         set
         {
            if(_SequenceNumber != value)
            {
               SendPropertyChanging();
               _SequenceNumber = value;
               SendPropertyChanged("SequenceNumber");
            }
         }
      }

      [Column(Storage = "_SerialNumber"), DataMember(Order = 11)]
      public string SerialNumber
      {
         get
         {
            return _SerialNumber;
         }
         set
         {
            if(_SerialNumber != value)
            {
               SendPropertyChanging();
               _SerialNumber = value;
               SendPropertyChanged("SerialNumber");
            }
         }
      }

      [Column(Storage = "_Kind"), DataMember(Order = 12)]
      public string Kind
      {
         get
         {
            return _Kind;
         }
         set
         {
            if(_Kind != value)
            {
               SendPropertyChanging();
               _Kind = value;
               SendPropertyChanged("Kind");
            }
         }
      }

      [Column(Storage = "_Code"), DataMember(Order = 13)]
      public string Code
      {
         get
         {
            return _Code;
         }
         set
         {
            if(_Code != value)
            {
               SendPropertyChanging();
               _Code = value;
               SendPropertyChanged("Code");
            }
         }
      }

      [Association(
         Name = "Property_DataLoggerMessage", Storage = "_Property",
         ThisKey = "PropertyID", OtherKey = "ID", IsForeignKey = true)]
      public Property Property
      {
         get
         {
            return _Property.Entity;
         }
         set
         {
            Property previousValue = this._Property.Entity;
            // The second test lets the first assignment run even when the value equals the current
            // null entity, so assigning null still marks the reference as assigned.
            if(((previousValue != value) ||
                (this._Property.HasLoadedOrAssignedValue == false)))
            {
               SendPropertyChanging();
               if(previousValue != null)
               {
                  // The old entity is cleared before Remove. If removing from the collection sets
                  // this message's Property to null again, that nested call sees previousValue
                  // null, finds the reference already assigned, and does nothing.
                  this._Property.Entity = null;
                  previousValue.DataLoggerMessages.Remove(this);
               }
               this._Property.Entity = value;
               if(value != null)
               {
                  value.DataLoggerMessages.Add(this);
                  // The key field is written directly rather than through PropertyID, because that
                  // setter would throw now that the reference holds a value. Assigning null resets
                  // the key to Guid.Empty.
                  _PropertyID = value.ID;
               }
               else
               {
                  _PropertyID = default(Guid);
               }
               SendPropertyChanged("Property");
            }
         }
      }

      public event PropertyChangingEventHandler PropertyChanging;

      public event PropertyChangedEventHandler PropertyChanged;

      protected virtual void SendPropertyChanging()
      {
         if(PropertyChanging != null)
         {
            PropertyChanging(this, emptyChangingEventArgs);
         }
      }

      protected virtual void SendPropertyChanged(String propertyName)
      {
         if(PropertyChanged != null)
         {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
         }
      }

      private void Initialize()
      {
         // The association starts empty, so HasLoadedOrAssignedValue is false and PropertyID can
         // be set freely until Property is loaded or assigned.
         _Property = default(EntityRef<Property>);
         OnCreated();
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      [OnDeserializing]
      public void OnDeserializing(StreamingContext context)
      {
         // DataContractSerializer does not call constructors, so this hook supplies the same
         // setup. It runs before members are read, so the fresh ID and Created from OnCreated are
         // overwritten by any values present in the serialized data.
         Initialize();
      }

      private void OnCreated()
      {
         // These go through the setters, so the new ID and UTC Created time raise change events
         // like any other edit.
         ID = Guid.NewGuid();
         Created = DateTime.UtcNow;
      }

      public void Synchronize(RdlException rdlDataLoggerMessage, Guid propertyID)
      {
         // PropertyID is set first, so a mismatch with an already loaded Property throws before
         // any other column is touched.
         PropertyID = propertyID;
         // Modified and Received both come from the source's Modified time. Created and
         // Description are left as they were.
         Modified = Utility.VerifyDateIsUtc(rdlDataLoggerMessage.Modified);

         IsSystem = rdlDataLoggerMessage.IsSystem;
         // Nullable enum and number values are stored as their ToString text, or as null when the
         // source has no value.
         Kind = rdlDataLoggerMessage.Kind.HasValue ? rdlDataLoggerMessage.Kind.ToString() : null;
         Code = rdlDataLoggerMessage.Code.HasValue ? rdlDataLoggerMessage.Code.ToString() : null;
         // MarketID is chosen from Kind: Transmitter gives 160, Repeater gives 1, and any other
         // kind, including none, gives 0.
         MarketID = rdlDataLoggerMessage.Kind == RdlException.Kinds.Transmitter ? 160 : (rdlDataLoggerMessage.Kind == RdlException.Kinds.Repeater ? 1 : 0);

         Received = Utility.VerifyDateIsUtc(rdlDataLoggerMessage.Modified);
         SerialNumber = rdlDataLoggerMessage.SerialNumber.HasValue ? rdlDataLoggerMessage.SerialNumber.ToString() : null;
         Comments = rdlDataLoggerMessage.Comments;
         SequenceNumber = (uint)rdlDataLoggerMessage.Number;
      }

      public void Synchronize(DataLoggerMessage dataLoggerMessage)
      {
         // Copies every column, including ID and Created, but not the Property association. The
         // PropertyID assignment can throw when this instance already holds a different Property.
         ID = dataLoggerMessage.ID;
         PropertyID = dataLoggerMessage.PropertyID;
         Kind = dataLoggerMessage.Kind;
         Code = dataLoggerMessage.Code;
         Comments = dataLoggerMessage.Comments;
         Created = dataLoggerMessage.Created;
         Description = dataLoggerMessage.Description;
         Modified = dataLoggerMessage.Modified;
         IsSystem = dataLoggerMessage.IsSystem;
         MarketID = dataLoggerMessage.MarketID;
         Received = dataLoggerMessage.Received;
         SerialNumber = dataLoggerMessage.SerialNumber;
         SequenceNumber = dataLoggerMessage.SequenceNumber;
      }
   }
}
