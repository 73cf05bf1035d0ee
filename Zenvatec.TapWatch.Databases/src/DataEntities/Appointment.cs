/*
 * Maps one appointment row for LINQ to SQL and for DataContract serialization. A row holds an ID,
 * an optional group ID and the appointment payload in two binary columns. Each setter raises
 * PropertyChanging, stores the value, then raises PropertyChanged, and does so only when the new
 * value differs; that is how the change tracker learns of edits. Construction sets no ID, so a new
 * appointment keeps Guid.Empty as its key until the caller assigns one.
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
	/// A scheduler appointment, kept as the calendar's serialized appointment data, for a group of properties.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	[DataContract()]
	public partial class Appointment : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance whose property name is empty, so PropertyChanging never tells a
		/// listener which member is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private System.Guid _ID;

		private System.Nullable<System.Guid> _GroupID;

		private byte[] _Data;

		private byte[] _BigData;

		public Appointment()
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GroupID")]
		[DataMember(Order=2)]
		public System.Nullable<System.Guid> GroupID
		{
			get
			{
				return this._GroupID;
			}
			set
			{
				// Nullable comparison: going from null to a value, or back, counts as a change;
				// two nulls do not.
				if ((this._GroupID != value))
				{
					this.SendPropertyChanging();
					this._GroupID = value;
					this.SendPropertyChanged("GroupID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Data", DbType="VarBinary(8000)", UpdateCheck=UpdateCheck.Never)]
		[DataMember(Order=3)]
		public byte[] Data
		{
			get
			{
				return this._Data;
			}
			set
			{
				// Arrays compare by reference. A new array with equal bytes still counts as a
				// change, while bytes edited inside the stored array raise nothing and go
				// untracked.
				if ((this._Data != value))
				{
					this.SendPropertyChanging();
					this._Data = value;
					this.SendPropertyChanged("Data");
				}
			}
		}

		/// <summary>
		/// Holds the same kind of payload as Data but in an Image column, which has no 8000-byte
		/// cap. Neither binary column takes part in the concurrency check on update.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BigData", DbType="Image", UpdateCheck=UpdateCheck.Never)]
		[DataMember(Order=4)]
		public byte[] BigData
		{
			get
			{
				return this._BigData;
			}
			set
			{
				if ((this._BigData != value))
				{
					this.SendPropertyChanging();
					this._BigData = value;
					this.SendPropertyChanged("BigData");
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

		private void Initialize()
		{
		}

		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing()]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
#pragma warning restore 1591
