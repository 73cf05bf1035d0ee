/*
 * Maps a service note to a LINQ to SQL entity with data contract serialization, and ties it to one
 * Property through PropertyID and the Property association. Setters raise PropertyChanging and
 * PropertyChanged only on real changes. A new or deserialized note starts with a fresh ID, with
 * Created and Modified set to the same UTC time. The static Synchronize packs Created, CreatedBy
 * and Content into one caret-separated string on a PgDatabase ServiceNote, the instance overload
 * taking that type splits the string back, and the third overload copies all columns from another
 * ServiceNote.
 */
namespace Zenvatec.TapWatch.Databases.DataEntities
{
   using System;
   using System.Data.Linq;
   using System.Data.Linq.Mapping;
   using System.ComponentModel;
   using System.Runtime.Serialization;
   using System.Collections.Generic;

   /// <summary>
   /// Service notes are log entries that are added by people who work on TapWatch. 
   /// It describes the actions that have been done by that user. 
   /// </summary>
   [DataContract]
   [Table(Name = "")]
   public class ServiceNote: INotifyPropertyChanging, INotifyPropertyChanged
   {
      #region DataModel
      /// <summary>
      /// One empty-named args instance serves every PropertyChanging event, so only PropertyChanged
      /// tells listeners which property changed.
      /// </summary>
      private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

      private Guid _ID;
      private Guid _PropertyID;
      private DateTime? _Created;
      private DateTime? _Modified;
      private string _CreatedBy;
      private string _ModifiedBy;
      private string _Content;
      private int? _Action;

      private EntityRef<Property> _Property;
      #endregion

      public ServiceNote()
      {
         Initialize();
      }

      /// <summary>
      /// Action stores this enum as a nullable int, so 0 and 1 are the only named values; any other
      /// int is kept as it is.
      /// </summary>
      public enum ActionType
      {
         None = 0,
         WriteToRdlExceptionLog = 1
      }

      #region DataModel_Properties
      [Column(Storage = "_ID", IsPrimaryKey = true), DataMember(Order = 1)]
      public Guid ID
      {
         get
         {
            return _ID;
         }
         set
         {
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
               // The key cannot change while Property holds an entity; a different value throws
               // ForeignKeyReferenceAlreadyHasValueException.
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

      [Column(Storage = "_CreatedBy"), DataMember(Order = 5)]
      public string CreatedBy
      {
         get
         {
            return _CreatedBy;
         }
         set
         {
            if(_CreatedBy != value)
            {
               SendPropertyChanging();
               _CreatedBy = value;
               SendPropertyChanged("CreatedBy");
            }
         }
      }

      [Column(Storage = "_ModifiedBy"), DataMember(Order = 6)]
      public string ModifiedBy
      {
         get
         {
            return _ModifiedBy;
         }
         set
         {
            if(_ModifiedBy != value)
            {
               SendPropertyChanging();
               _ModifiedBy = value;
               SendPropertyChanged("ModifiedBy");
            }
         }
      }

      [Column(Storage = "_Content"), DataMember(Order = 7)]
      public string Content
      {
         get
         {
            return _Content;
         }
         set
         {
            if(_Content != value)
            {
               SendPropertyChanging();
               _Content = value;
               SendPropertyChanged("Content");
            }
         }
      }

      [Column(Storage = "_Action"), DataMember(Order = 8)]
      public int? Action
      {
         get
         {
            return _Action;
         }
         set
         {
            if(_Action != value)
            {
               SendPropertyChanging();
               _Action = value;
               SendPropertyChanged("Action");
            }
         }
      }
      #endregion

      #region DataModel_Associations

      [Association(
         Name = "Property_ServiceNote", Storage = "_Property",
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
            // The setter runs on a real change, or on the first assignment even when that value is
            // null, which marks the reference as assigned.
            if(((previousValue != value) ||
                (this._Property.HasLoadedOrAssignedValue == false)))
            {
               SendPropertyChanging();
               if(previousValue != null)
               {
                  // Clearing before Remove turns any nested reset of Property to null during
                  // Remove into a no-op. The key is then written straight to the field, bypassing
                  // the PropertyID setter that would throw, or reset to Guid.Empty when the value
                  // is null.
                  this._Property.Entity = null;
                  previousValue.ServiceNotes.Remove(this);
               }
               this._Property.Entity = value;
               if(value != null)
               {
                  value.ServiceNotes.Add(this);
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
      #endregion

      #region DataModel Boilerplate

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
         // The association starts empty, so PropertyID can be set freely until Property is loaded
         // or assigned.
         _Property = default(EntityRef<Property>);
         OnCreated();
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      [OnDeserializing]
      public void OnDeserializing(StreamingContext context)
      {
         // DataContractSerializer skips constructors and calls this before reading members, so
         // serialized values replace the fresh ID and timestamps.
         Initialize();
      }

      private void OnCreated()
      {
         ID = Guid.NewGuid();
         Created = DateTime.UtcNow;
         // Modified gets the same time as Created, so a newly created note has a non-null Modified
         // and counts as changed.
         Modified = Created;
      }
      #endregion

      #region Synchronization
      public static void Synchronize(LoggerWare.PgDatabase.ServiceNote rdlServiceNote, ServiceNote serviceNote)
      {
         // Only ID and Content are written on the target. Created uses its default ToString text,
         // and a null Created or CreatedBy becomes an empty segment. For example, content "valve
         // replaced" by "tech" becomes "<created text>^tech^valve replaced".
         rdlServiceNote.ID = serviceNote.ID;
         rdlServiceNote.Content = serviceNote.Created + "^" + serviceNote.CreatedBy + "^" + serviceNote.Content;
      }

      public void Synchronize(LoggerWare.PgDatabase.ServiceNote serviceNote, Guid propertyId)
      {
         ID = serviceNote.ID;
         // Splits into at most three parts, so carets inside the note text stay in the third part:
         // "d^tech^a^b" gives "d", "tech" and "a^b". A null source Content throws here, after only
         // ID has been set.
         string[] temp = serviceNote.Content.Split(new[] { '^' }, 3);
         if(temp.Length < 3)
         {
            // Text without two carets is taken whole, and Created and CreatedBy keep whatever
            // values they had.
            Content = serviceNote.Content;
         }
         else
         {
            DateTime createDate;
            // A date that fails to parse leaves Created unchanged, and CreatedBy and Content are
            // still taken from the split.
            if(DateTime.TryParse(temp[0], out createDate)) Created = createDate;
            CreatedBy = temp[1];
            Content = temp[2];
         }
         // After a retrieve nothing counts as changed until it is edited again: a publish skips a null Modified.
         Modified = null;
         // PropertyID is set last, so a mismatch with a loaded Property throws only after the
         // other fields have been written.
         PropertyID = propertyId;
      }
      public void Synchronize(ServiceNote serviceNote)
      {
         // Copies every column, including ID, Created, ModifiedBy and Action, but not the Property
         // association.
         ID = serviceNote.ID;
         Content = serviceNote.Content;
         Created = serviceNote.Created;
         Modified = serviceNote.Modified;
         CreatedBy = serviceNote.CreatedBy;
         ModifiedBy = serviceNote.ModifiedBy;
         PropertyID = serviceNote.PropertyID;
         Action = serviceNote.Action;
      }
      #endregion
   }
}
