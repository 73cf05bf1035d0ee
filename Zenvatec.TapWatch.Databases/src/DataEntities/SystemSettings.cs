/*
 * Holds the application's settings as a LINQ to SQL entity that is also data-contract
 * serializable. The settings cover server connection details (four address parts, modem numbers
 * and a dialing suffix), output and export destinations, scheduler and sync options, and stored
 * account credentials. Every mapped setter raises PropertyChanging and PropertyChanged only when
 * the value actually differs. Construction and deserialization both run Initialize, which calls
 * OnCreated to assign a new random ID and fill defaults from application settings and resources. A
 * static CurrentSystemSettings starts as such a default instance, and the Safe credential
 * properties wrap the stored credential columns with EncryptionKeyIv.
 */
#pragma warning disable 1591

namespace Zenvatec.TapWatch.Databases.DataEntities {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using System.Runtime.Serialization;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	[DataContract]
	public class SystemSettings : INotifyPropertyChanging, INotifyPropertyChanged {
		private System.Guid _ID;
		private string _LastOutFileFormat;
		/// <summary>
		/// Four separate nullable parts of one server address, each its own column. OnCreated sets
		/// none of them, so a new instance has all four null.
		/// </summary>
		private System.Nullable<int> _RbcServerIPAddressOctet1;
		private System.Nullable<int> _RbcServerIPAddressOctet2;
		private System.Nullable<int> _RbcServerIPAddressOctet3;
		private System.Nullable<int> _RbcServerIPAddressOctet4;
		/// <summary>
		/// Area code and number are stored in separate columns for the main number and two
		/// alternates. None gets a default, so all start null.
		/// </summary>
		private string _RbcServerModemNumberAreaCode;
		private string _RbcServerModemNumber;
		private string _RbcServerModemAlt1NumberAreaCode;
		private string _RbcServerModemAlt1Number;
		private string _RbcServerModemAlt2NumberAreaCode;
		private string _RbcServerModemAlt2Number;
		private string _RbcServerDialingSuffix;
		private string _LastOutFileDestination;
		private string _GridExportDestination;
		private System.Nullable<int> _PeriodsToSync;
		private string _SerialPort;
		private string _OnErrorFileDestination;
		private System.Nullable<bool> _ProcessOnError;
		private string _RdlConnectionMethod;
		private string _TapWatchComUsername;
		/// <summary>
		/// When written through SafeTapWatchComPassword, this field holds the encrypted text; read
		/// it through that property to get plain text.
		/// </summary>
		private string _TapWatchComPassword;
		private System.Nullable<bool> _AppendTimestampToOutFilename;
		private System.Nullable<int> _SchedulerRetries;
		private System.Nullable<bool> _SyncCheckins;
		/// <summary>
		/// Shared empty-name argument reused for every PropertyChanging event.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		/// <summary>
		/// Defaults come from Initialize, so an instance built with new already has a fresh ID
		/// rather than Guid.Empty.
		/// </summary>
		public SystemSettings() {
			Initialize();
		}
		/// <summary>
		/// UniqueIdentifier NOT NULL primary key. Because OnCreated assigns Guid.NewGuid, each new
		/// instance has its own key until loading or deserialization overwrites it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		[DataMember(Order=1)]
		public System.Guid ID {
			get {
				return this._ID;
			}
			set {
				if ((this._ID != value)) {
					this.SendPropertyChanging();
					this._ID = value;
                    this.SendPropertyChanged("ID");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastOutFileFormat")]
		[DataMember(Order=2)]
		public string LastOutFileFormat {
			get {
				return this._LastOutFileFormat;
			}
			set {
				if ((this._LastOutFileFormat != value)) {
					this.SendPropertyChanging();
					this._LastOutFileFormat = value;
                    this.SendPropertyChanged("LastOutFileFormat");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RbcServerIPAddressOctet1")]
		[DataMember(Order=3)]
		public System.Nullable<int> RbcServerIPAddressOctet1 {
			get {
				return this._RbcServerIPAddressOctet1;
			}
			set {
				if ((this._RbcServerIPAddressOctet1 != value)) {
					this.SendPropertyChanging();
					this._RbcServerIPAddressOctet1 = value;
                    this.SendPropertyChanged("RbcServerIPAddressOctet1");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RbcServerIPAddressOctet2")]
		[DataMember(Order=4)]
		public System.Nullable<int> RbcServerIPAddressOctet2 {
			get {
				return this._RbcServerIPAddressOctet2;
			}
			set {
				if ((this._RbcServerIPAddressOctet2 != value)) {
					this.SendPropertyChanging();
					this._RbcServerIPAddressOctet2 = value;
                    this.SendPropertyChanged("RbcServerIPAddressOctet2");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RbcServerIPAddressOctet3")]
		[DataMember(Order=5)]
		public System.Nullable<int> RbcServerIPAddressOctet3 {
			get {
				return this._RbcServerIPAddressOctet3;
			}
			set {
				if ((this._RbcServerIPAddressOctet3 != value)) {
					this.SendPropertyChanging();
					this._RbcServerIPAddressOctet3 = value;
                    this.SendPropertyChanged("RbcServerIPAddressOctet3");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RbcServerIPAddressOctet4")]
		[DataMember(Order=6)]
		public System.Nullable<int> RbcServerIPAddressOctet4 {
			get {
				return this._RbcServerIPAddressOctet4;
			}
			set {
				if ((this._RbcServerIPAddressOctet4 != value)) {
					this.SendPropertyChanging();
					this._RbcServerIPAddressOctet4 = value;
                    this.SendPropertyChanged("RbcServerIPAddressOctet4");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RbcServerModemNumberAreaCode")]
		[DataMember(Order=7)]
		public string RbcServerModemNumberAreaCode {
			get {
				return this._RbcServerModemNumberAreaCode;
			}
			set {
				if ((this._RbcServerModemNumberAreaCode != value)) {
					this.SendPropertyChanging();
					this._RbcServerModemNumberAreaCode = value;
                    this.SendPropertyChanged("RbcServerModemNumberAreaCode");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RbcServerModemNumber")]
		[DataMember(Order=8)]
		public string RbcServerModemNumber {
			get {
				return this._RbcServerModemNumber;
			}
			set {
				if ((this._RbcServerModemNumber != value)) {
					this.SendPropertyChanging();
					this._RbcServerModemNumber = value;
                    this.SendPropertyChanged("RbcServerModemNumber");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RbcServerModemAlt1NumberAreaCode")]
		[DataMember(Order=9)]
		public string RbcServerModemAlt1NumberAreaCode {
			get {
				return this._RbcServerModemAlt1NumberAreaCode;
			}
			set {
				if ((this._RbcServerModemAlt1NumberAreaCode != value)) {
					this.SendPropertyChanging();
					this._RbcServerModemAlt1NumberAreaCode = value;
                    this.SendPropertyChanged("RbcServerModemAlt1NumberAreaCode");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RbcServerModemAlt1Number")]
		[DataMember(Order=10)]
		public string RbcServerModemAlt1Number {
			get {
				return this._RbcServerModemAlt1Number;
			}
			set {
				if ((this._RbcServerModemAlt1Number != value)) {
					this.SendPropertyChanging();
					this._RbcServerModemAlt1Number = value;
                    this.SendPropertyChanged("RbcServerModemAlt1Number");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RbcServerModemAlt2NumberAreaCode")]
		[DataMember(Order=11)]
		public string RbcServerModemAlt2NumberAreaCode {
			get {
				return this._RbcServerModemAlt2NumberAreaCode;
			}
			set {
				if ((this._RbcServerModemAlt2NumberAreaCode != value)) {
					this.SendPropertyChanging();
					this._RbcServerModemAlt2NumberAreaCode = value;
                    this.SendPropertyChanged("RbcServerModemAlt2NumberAreaCode");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RbcServerModemAlt2Number")]
		[DataMember(Order=12)]
		public string RbcServerModemAlt2Number {
			get {
				return this._RbcServerModemAlt2Number;
			}
			set {
				if ((this._RbcServerModemAlt2Number != value)) {
					this.SendPropertyChanging();
					this._RbcServerModemAlt2Number = value;
                    this.SendPropertyChanged("RbcServerModemAlt2Number");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RbcServerDialingSuffix")]
		[DataMember(Order=13)]
		public string RbcServerDialingSuffix {
			get {
				return this._RbcServerDialingSuffix;
			}
			set {
				if ((this._RbcServerDialingSuffix != value)) {
					this.SendPropertyChanging();
					this._RbcServerDialingSuffix = value;
                    this.SendPropertyChanged("RbcServerDialingSuffix");
				}
			}
		}
		/// <summary>
		/// Mapped to the _LastOutFileDestination storage but exposed as OutFileDestination. That
		/// shorter name is also the one sent with PropertyChanged, so listeners must match on it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastOutFileDestination")]
		[DataMember(Order=14)]
		public string OutFileDestination {
			get {
				return this._LastOutFileDestination;
			}
			set {
				if ((this._LastOutFileDestination != value)) {
					this.SendPropertyChanging();
					this._LastOutFileDestination = value;
                    this.SendPropertyChanged("OutFileDestination");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GridExportDestination")]
		[DataMember(Order=15)]
		public string GridExportDestination {
			get {
				return this._GridExportDestination;
			}
			set {
				if ((this._GridExportDestination != value)) {
					this.SendPropertyChanging();
					this._GridExportDestination = value;
                    this.SendPropertyChanged("GridExportDestination");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PeriodsToSync")]
		[DataMember(Order=16)]
		public System.Nullable<int> PeriodsToSync {
			get {
				return this._PeriodsToSync;
			}
			set {
				if ((this._PeriodsToSync != value)) {
					this.SendPropertyChanging();
					this._PeriodsToSync = value;
                    this.SendPropertyChanged("PeriodsToSync");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialPort")]
		[DataMember(Order=17)]
		public string SerialPort {
			get {
				return this._SerialPort;
			}
			set {
				if ((this._SerialPort != value)) {
					this.SendPropertyChanging();
					this._SerialPort = value;
                    this.SendPropertyChanged("SerialPort");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OnErrorFileDestination")]
		[DataMember(Order=18)]
		public string OnErrorFileDestination {
			get {
				return this._OnErrorFileDestination;
			}
			set {
				if ((this._OnErrorFileDestination != value)) {
					this.SendPropertyChanging();
					this._OnErrorFileDestination = value;
                    this.SendPropertyChanged("OnErrorFileDestination");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProcessOnError")]
		[DataMember(Order=19)]
		public System.Nullable<bool> ProcessOnError {
			get {
				return this._ProcessOnError;
			}
			set {
				if ((this._ProcessOnError != value)) {
					this.SendPropertyChanging();
					this._ProcessOnError = value;
                    this.SendPropertyChanged("ProcessOnError");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RdlConnectionMethod")]
		[DataMember(Order=20)]
		public string RdlConnectionMethod {
			get {
				return this._RdlConnectionMethod;
			}
			set {
				if ((this._RdlConnectionMethod != value)) {
					this.SendPropertyChanging();
					this._RdlConnectionMethod = value;
                    this.SendPropertyChanged("RdlConnectionMethod");
				}
			}
		}
		/// <summary>
		/// Holds encrypted text when written through SafeTapWatchComUsername; the raw value is what
		/// gets stored and serialized.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TapWatchComUsername")]
		[DataMember(Order=21)]
		public string TapWatchComUsername {
			get {
				return this._TapWatchComUsername;
			}
			set {
				if ((this._TapWatchComUsername != value)) {
					this.SendPropertyChanging();
					this._TapWatchComUsername = value;
                    this.SendPropertyChanged("TapWatchComUsername");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TapWatchComPassword")]
		[DataMember(Order=22)]
		public string TapWatchComPassword {
			get {
				return this._TapWatchComPassword;
			}
			set {
				if ((this._TapWatchComPassword != value)) {
					this.SendPropertyChanging();
					this._TapWatchComPassword = value;
                    this.SendPropertyChanged("TapWatchComPassword");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AppendTimestampToOutFilename")]
		[DataMember(Order=23)]
		public System.Nullable<bool> AppendTimestampToOutFilename {
			get {
				return this._AppendTimestampToOutFilename;
			}
			set {
				if ((this._AppendTimestampToOutFilename != value)) {
					this.SendPropertyChanging();
					this._AppendTimestampToOutFilename = value;
                    this.SendPropertyChanged("AppendTimestampToOutFilename");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SchedulerRetries")]
		[DataMember(Order=24)]
		public System.Nullable<int> SchedulerRetries {
			get {
				return this._SchedulerRetries;
			}
			set {
				if ((this._SchedulerRetries != value)) {
					this.SendPropertyChanging();
					this._SchedulerRetries = value;
                    this.SendPropertyChanged("SchedulerRetries");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SyncCheckins")]
		[DataMember(Order=25)]
		public System.Nullable<bool> SyncCheckins {
			get {
				return this._SyncCheckins;
			}
			set {
				if ((this._SyncCheckins != value)) {
					this.SendPropertyChanging();
					this._SyncCheckins = value;
                    this.SendPropertyChanged("SyncCheckins");
				}
			}
		}
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised before each write so that a tracking DataContext can capture the original value.
		/// </summary>
		protected virtual void SendPropertyChanging() {
			if ((this.PropertyChanging != null)) {
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this.PropertyChanged != null)) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Public, so calling it on an existing instance resets every defaulted setting and
		/// replaces the ID with a new Guid. Values that OnCreated does not set are left as they
		/// are.
		/// </summary>
		public void Initialize() {
			this.OnCreated();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
		
		/// <summary>
		/// Assigns through the public setters, so change events fire for each default; during
		/// construction there are no subscribers yet.
		/// </summary>
		private void OnCreated() {
		    ID = Guid.NewGuid();
            // Scheduler and format defaults come from application settings. Changing those
            // settings alters what new instances start with, while values loaded or deserialized
            // afterwards still replace them.
            LastOutFileFormat = Zenvatec.TapWatch.Databases.Properties.Settings.Default.OutFileFormatDefault;
            // Chained assignment: OnErrorFileDestination is set first, and the same value is then
            // given to OutFileDestination, so both start as one folder. That folder is the user's
            // Personal folder with the literal subpath appended: a Personal path D gives D
            // followed by that subpath.
            OutFileDestination = OnErrorFileDestination = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\TapWatch3\\OUT files\\";
            // Both flags default to false, while SyncCheckins below defaults to true.
            ProcessOnError = false;
            AppendTimestampToOutFilename = false;
            PeriodsToSync = Zenvatec.TapWatch.Databases.Properties.Settings.Default.SchedulerPeriodsToSyncDefault;
            SchedulerRetries = Zenvatec.TapWatch.Databases.Properties.Settings.Default.SchedulerConnectionRetries;
            // SerialPort and RdlConnectionMethod start as the ProbeText and AutoText resource
            // strings, so these defaults follow whatever text the resources hold.
            SerialPort = Zenvatec.TapWatch.Databases.Properties.Resources.ProbeText;
            RdlConnectionMethod = Zenvatec.TapWatch.Databases.Properties.Resources.AutoText;
		    SyncCheckins = true;
		}

		/// <summary>
		/// Public static field, initialised when the class is first used. It starts non-null,
		/// holding a default instance with its own random ID, until something assigns a different
		/// instance.
		/// </summary>
		public static SystemSettings CurrentSystemSettings = new SystemSettings();
        /// <summary>
        /// Replaces the static reference with this instance; no values are copied.
        /// </summary>
        private void OnLoaded() {
         CurrentSystemSettings = this;   
        }
		/// <summary>
		/// Neither a mapped column nor a data member, so only the encrypted TapWatchComUsername is
		/// stored and serialized. The getter returns an empty string when nothing is stored and
		/// otherwise decrypts with the key and IV from application settings. The setter ignores
		/// null or empty input, so a blank entry leaves the stored value unchanged rather than
		/// clearing it.
		/// </summary>
		public string SafeTapWatchComUsername {
            get {
                return string.IsNullOrEmpty(TapWatchComUsername) ? string.Empty : EncryptionKeyIv.DecryptString(TapWatchComUsername, Zenvatec.Properties.Settings.Default.EncKey, Zenvatec.Properties.Settings.Default.EncIv);
            }
            set {
                if (string.IsNullOrEmpty(value)) return;
                // Setting this raises change events for TapWatchComUsername, not for
                // SafeTapWatchComUsername.
                TapWatchComUsername = EncryptionKeyIv.EncryptString(value, Zenvatec.Properties.Settings.Default.EncKey, Zenvatec.Properties.Settings.Default.EncIv);
            }
        }
        /// <summary>
        /// Same pattern as SafeTapWatchComUsername, applied to TapWatchComPassword with the same
        /// key and IV. An empty assignment leaves the stored password in place.
        /// </summary>
        public string SafeTapWatchComPassword {
            get {
                return string.IsNullOrEmpty(TapWatchComPassword) ? string.Empty : EncryptionKeyIv.DecryptString(TapWatchComPassword, Zenvatec.Properties.Settings.Default.EncKey, Zenvatec.Properties.Settings.Default.EncIv);
            }
            set {
                if (string.IsNullOrEmpty(value)) return;
                TapWatchComPassword = EncryptionKeyIv.EncryptString(value, Zenvatec.Properties.Settings.Default.EncKey, Zenvatec.Properties.Settings.Default.EncIv);
            }
        }
	}
}
#pragma warning restore 1591
