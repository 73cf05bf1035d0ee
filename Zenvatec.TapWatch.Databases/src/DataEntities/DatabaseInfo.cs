/*
 * Maps one row of database metadata (modified time, version, comments, ID and script) for LINQ to
 * SQL and DataContract serialization. It raises change notifications so a tracking data context
 * sees edits. Each setter does nothing when the value is unchanged; otherwise it raises
 * PropertyChanging, stores the value, then raises PropertyChanged with the property name.
 */
using System;
using System.Runtime.Serialization;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
	[Table(Name="")]
	[DataContractAttribute]
	public class DatabaseInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance is passed with every PropertyChanging event; its property name is
		/// empty, so listeners learn only that some property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
				
		private System.DateTime _Modified;
		
		private string _Version;
		
		private string _Comments;

		private System.Guid _ID;

		private string _Script;
		
		public DatabaseInfo()
		{
			this.Initialize();
		}
		
		/// <summary>
		/// The DataMember orders fix the serialized element order: Modified, Version, Comments, ID,
		/// Script.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
		[Column(Storage="_Modified")]
		public System.DateTime Modified
		{
			get
            {
				return this._Modified;
            }
			set
			{
				if ((this._Modified != value))
				{
					// Raised before the field changes so a listener can still read the old value.
					this.SendPropertyChanging();
					this._Modified = value;
					this.SendPropertyChanged("Modified");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		[Column(Storage="_Version", CanBeNull=false)]
		public string Version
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
					this.SendPropertyChanged("Version");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
		[Column(Storage="_Comments")]
		public string Comments {
			get {
				return this._Comments;
			}
			set {
				if ((this._Comments != value)) {
					this.SendPropertyChanging();
					this._Comments = value;
					this.SendPropertyChanged("Comments");
				}
			}
		}

		/// <summary>
		/// ID is the mapped primary key, which identifies this row when the data context updates or
		/// deletes it.
		/// </summary>
		[System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ID", IsPrimaryKey = true)]
		[DataMember(Order = 4)]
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

		[System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Script")]
		[DataMember(Order = 5)]
		public string Script
		{
			get
			{
				return this._Script;
			}
			set
			{
				if ((this._Script != value))
				{
					this.SendPropertyChanging();
					this._Script = value;
					this.SendPropertyChanged("Script");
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
		/// Empty; it is called from both the constructor and OnDeserializing, the latter because
		/// DataContract deserialization creates objects without running the constructor.
		/// </summary>
		private void Initialize()
		{
		}

		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
		{
			this.Initialize();
		}

	}
}
