/*
 * Maps a network model row and keeps static lookup maps of all models, filled once by LoadList and
 * read by the static Get methods. Each model is indexed by RdlId, by ID and by SystemCode. Most
 * lookups fall back to the model whose RdlId is DefaultRdlId, so that model must be present. Those
 * reading ListByRdlId[DefaultRdlId] throw KeyNotFoundException without it. LoadList must run
 * before GetById, GetNetworkModel and GetNetworkModelByRdlId, which read the maps without null
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.ComponentModel;
using System.Data.SqlServerCe;
using System.Runtime.Serialization;
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.TapWatch.Databases.DataEntities {
	[Table(Name="")]
	[DataContract]
	public partial class NetworkModel : INotifyPropertyChanging, INotifyPropertyChanged	{
		public enum Device {
			None,
			Gateway,
			Repeater,
			EndPoint
		}

		;
		/// <summary>
		/// Returned by the RdlId lookups on a miss, and the key of the fallback model in
		/// ListByRdlId.
		/// </summary>
		public const short DefaultRdlId      = 0;
		
		public const short DefaultRdlGatewayId = 2;

		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ID;
		
		private string _Name;
		
		private Nullable<System.DateTime> _Modified;
		
		private string _UtilityTypeCode;
		
		private Nullable<int> _LoggerWareDatabaseIndex;
		
		private Nullable<int> _DeviceType;
		
		public NetworkModel() {
			this.Initialize();
		}

		[DataMember(Order = 1)]
		[System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ID", DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
		public System.Guid ID {
			get {
				return this._ID;
			}
			// Each setter returns without events when the value is unchanged; otherwise it raises
			// PropertyChanging, stores the value, then raises PropertyChanged.
			set {
				if((this._ID != value)) {
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[DataMember(Order = 2)]
		[System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string Name {
			get {
				return this._Name;
			}
			set {
				if((this._Name != value)) {
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[DataMember(Order = 3)]
		[System.Data.Linq.Mapping.ColumnAttribute(Storage="_Modified", DbType="DateTime")]
		public Nullable<System.DateTime> Modified {
			get {
				return this._Modified;
			}
			set {
				if((this._Modified != value)) {
					this.SendPropertyChanging();
					this._Modified = value;
					this.SendPropertyChanged("Modified");
				}
			}
		}
		
		[DataMember(Order = 4)]
		[Column(Storage="_UtilityTypeCode")]
		public string SystemCode {
			get {
				return this._UtilityTypeCode;
			}
			set {
				if((this._UtilityTypeCode != value)) {
					this.SendPropertyChanging();
					this._UtilityTypeCode = value;
					this.SendPropertyChanged("SystemCode");
				}
			}
		}
		
		[DataMember(Order = 5)]
		[Column(Storage="_LoggerWareDatabaseIndex")]
		public Nullable<int> LoggerWareDatabaseIndex {
			get {
				return this._LoggerWareDatabaseIndex;
			}
			set {
				if((this._LoggerWareDatabaseIndex != value)) {
					this.SendPropertyChanging();
					this._LoggerWareDatabaseIndex = value;
					this.SendPropertyChanged("LoggerWareDatabaseIndex");
				}
			}
		}
		
		[Column(Storage="_DeviceType")]
		[DataMember(Order = 6)]
		public Nullable<int> DeviceType {
			get {
				return this._DeviceType;
			}
			set {
				if((this._DeviceType != value)) {
					this.SendPropertyChanging();
					this._DeviceType = value;
					this.SendPropertyChanged("DeviceType");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging() {
			if((this.PropertyChanging != null)) {
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName) {
			if((this.PropertyChanged != null)) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private void Initialize() {}

		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(System.Runtime.Serialization.StreamingContext context) {
			this.Initialize();
		}
	}

	public partial class NetworkModel {
		/// <summary>
		/// Set by LoadList from LoggerWareDatabaseIndex; it stays 0 for rows where that index is
		/// null.
		/// </summary>
		private short RdlId { get; set; }

		public static Dictionary<short,NetworkModel> ListByRdlId;
		public static Dictionary<Guid, NetworkModel> ListById;
		static Dictionary<String,NetworkModel> ListBySystemCode;

		public static void LoadList(TapWatchDataContext dataContext) {
			// Loads only once: it returns if the RdlId map already has entries or no context is
			// given, so an earlier load that found no rows lets a later call try again.
			if (ListByRdlId != null && ListByRdlId.Count > 0 || dataContext == null) return;

			ListByRdlId = new Dictionary<short, NetworkModel>();
			ListById    = new Dictionary<Guid, NetworkModel>();
			ListBySystemCode = new Dictionary<string, NetworkModel>();

			foreach (NetworkModel nm in dataContext.NetworkModels) {
				// In an unchecked context the cast keeps the low 16 bits, e.g. an index of 65537
				// becomes RdlId 1.
				if (nm.LoggerWareDatabaseIndex.HasValue) nm.RdlId = (short) nm.LoggerWareDatabaseIndex.Value;

				// Dictionary.Add throws ArgumentException on a duplicate key, so two models
				// sharing an RdlId, ID or SystemCode stop the load; a null SystemCode throws
				// ArgumentNullException.
				ListByRdlId.Add(nm.RdlId, nm);
				ListById.Add(nm.ID, nm);
				ListBySystemCode.Add(nm.SystemCode, nm);
			}
		}

		public static short GetRdlIdBySystemCode(String name) {
			// Returns DefaultRdlId (0) for a null or empty name, an unloaded or empty map, or an
			// unknown code.
			return !String.IsNullOrEmpty(name) && ListBySystemCode != null && ListBySystemCode.Count >= 1 &&
			       ListBySystemCode.ContainsKey(name)
				       ? ListBySystemCode[name].RdlId
				       : DefaultRdlId;
		}

		public static Guid GetIdBySystemCode(String name) {
			// Unlike GetRdlIdBySystemCode, a miss returns the ID of the RdlId 0 model, so
			// ListByRdlId must be loaded and hold that key.
			return !String.IsNullOrEmpty(name) && ListBySystemCode != null && ListBySystemCode.Count >= 1 &&
			       ListBySystemCode.ContainsKey(name)
				       ? ListBySystemCode[name].ID
				       : ListByRdlId[DefaultRdlId].ID;
		}
		
		public static short GetRdlId(Guid? id) {
			return id != null && ListByRdlId != null && ListByRdlId.Count >= 1 && ListById.ContainsKey(id.Value)
				       ? ListById[id.Value].RdlId
				       : DefaultRdlId;
		}

		public static Guid? GetId(short id) {
			// An id of 0 skips the lookup and, like an unknown id, gives the RdlId 0 model's ID;
			// e.g. GetId(5) with no model 5 returns that default ID.
			return id != 0 && ListByRdlId != null && ListByRdlId.Count >= 1 && ListByRdlId.ContainsKey(id)
				       ? (Guid?) ListByRdlId[id].ID
				       : ListByRdlId[DefaultRdlId].ID;
		}

		public static NetworkModel GetById(Guid? repeaterModelId) {
			// Returns the model for the id, or the RdlId 0 model when the id fails IsNullOrEmpty,
			// ListById is empty or the id is absent; the later ContainsKey test cannot fail once
			// the first has passed.
			return repeaterModelId.IsNullOrEmpty() || ListById.Count < 1 || !ListById.ContainsKey(repeaterModelId.Value)
				       ? ListByRdlId[DefaultRdlId]
			       : ListById.ContainsKey(repeaterModelId.Value)
				       ? ListById[repeaterModelId.Value]
				       : ListByRdlId[DefaultRdlId];
		}

		public static NetworkModel GetNetworkModel(Guid? repeaterModelId) {
			// Gives the same results as GetById; here an absent id is caught by the inner
			// ContainsKey.
			return repeaterModelId.IsNullOrEmpty() || ListById.Count < 1
				       ? ListByRdlId[DefaultRdlId]
			       : ListById.ContainsKey(repeaterModelId.Value)
				       ? ListById[repeaterModelId.Value]
				       : ListByRdlId[DefaultRdlId];
		}

		public static NetworkModel GetNetworkModelByRdlId(short defaultNetworkModelIndex) {
			// Falls back to the RdlId 0 model for an unknown index.
			return ListByRdlId.ContainsKey(defaultNetworkModelIndex) ? ListByRdlId[defaultNetworkModelIndex] : ListByRdlId[DefaultRdlId];
		}
	}
}
