/*
 * Opens the cache database through LINQ to SQL and exposes one Table per mapped entity type, plus
 * a derived query of per-property sync times. Each table property calls GetTable on every access;
 * queries built from them run only when enumerated, and inserts, updates and deletes take effect
 * only on SubmitChanges. SiteInformations projects each Property row's Created and
 * LastSynchronizedOn into a SiteInformation inside one query. SiteInformation is not a mapped
 * entity, so those results are not change-tracked and editing them writes nothing back.
 */
namespace Zenvatec.TapWatch.Databases.DataEntities
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Linq;

	/// <summary>
	/// The cache database: one table for every mapped entity. The connection string names either
	/// a SQL Server Compact file (.sdf) or a SQL Server database.
	/// </summary>
	public class TapWatchDataContext : DataContext
	{
		/// <summary>
		/// Static, so the mapping read from the entities' Table, Column and Association attributes
		/// is shared by every context created in the process.
		/// </summary>
		private static readonly MappingSource mappingSource = new AttributeMappingSource();

		/// <summary>
		/// The string goes unchanged to DataContext, which accepts either a file path or a full
		/// connection string; DataContext opens the connection itself when a query or SubmitChanges
		/// needs it.
		/// </summary>
		public TapWatchDataContext(string connection) : base(connection, mappingSource)
		{
		}

		/// <summary>
		/// GetTable returns this context's table for the type; a type without a TableAttribute
		/// would make it throw InvalidOperationException.
		/// </summary>
		public Table<AccessKey> AccessKeys { get { return this.GetTable<AccessKey>(); } }
		public Table<AccessKeyProperty> AccessKeyProperties { get { return this.GetTable<AccessKeyProperty>(); } }
		public Table<AccessKeyHistory> AccessKeyHistories { get { return this.GetTable<AccessKeyHistory>(); } }
		public Table<AccessKeyPropertyHistory> AccessKeyPropertyHistories { get { return this.GetTable<AccessKeyPropertyHistory>(); } }
		public Table<Appointment> Appointments { get { return this.GetTable<Appointment>(); } }
		public Table<AppointmentEvent> AppointmentEvents { get { return this.GetTable<AppointmentEvent>(); } }
		public Table<AppointmentEventLog> AppointmentEventLogs { get { return this.GetTable<AppointmentEventLog>(); } }
		public Table<BugType> BugTypes { get { return this.GetTable<BugType>(); } }
		public Table<Building> Buildings { get { return this.GetTable<Building>(); } }
		public Table<CheckinState> CheckinStates { get { return this.GetTable<CheckinState>(); } }
		public Table<DataLoggerCommunication> DataLoggerCommunications { get { return this.GetTable<DataLoggerCommunication>(); } }
		public Table<DataLoggerMessage> DataLoggerMessages { get { return this.GetTable<DataLoggerMessage>(); } }
		public Table<DatabaseInfo> DatabaseInfos { get { return this.GetTable<DatabaseInfo>(); } }
		public Table<Group> Groups { get { return this.GetTable<Group>(); } }
		public Table<MeterModelTransmitterModel> MeterModelTransmitterModels { get { return this.GetTable<MeterModelTransmitterModel>(); } }
		public Table<MeterModel> MeterModels { get { return this.GetTable<MeterModel>(); } }
		public Table<Meter> Meters { get { return this.GetTable<Meter>(); } }
		public Table<NetworkModel> NetworkModels { get { return this.GetTable<NetworkModel>(); } }
		public Table<Property> Properties { get { return this.GetTable<Property>(); } }
		public Table<PropertyAppointment> PropertyAppointments { get { return this.GetTable<PropertyAppointment>(); } }
		public Table<PropertyGroup> PropertyGroups { get { return this.GetTable<PropertyGroup>(); } }
		public Table<Repeater> Repeaters { get { return this.GetTable<Repeater>(); } }
		public Table<RepeaterMessage> RepeaterMessages { get { return this.GetTable<RepeaterMessage>(); } }
		public Table<ServiceNote> ServiceNotes { get { return this.GetTable<ServiceNote>(); } }
		public Table<State> States { get { return this.GetTable<State>(); } }
		public Table<SystemSettings> SystemSettings { get { return this.GetTable<SystemSettings>(); } }
		public Table<TransmitterMessage> TransmitterMessages { get { return this.GetTable<TransmitterMessage>(); } }
		public Table<TransmitterModel> TransmitterModels { get { return this.GetTable<TransmitterModel>(); } }
		public Table<TransmitterPeriodicState> TransmitterPeriodicStates { get { return this.GetTable<TransmitterPeriodicState>(); } }
		public Table<Transmitter> Transmitters { get { return this.GetTable<Transmitter>(); } }
		public Table<Unit> Units { get { return this.GetTable<Unit>(); } }
		public Table<UtilityType> UtilityTypes { get { return this.GetTable<UtilityType>(); } }
		public Table<Variance> Variances { get { return this.GetTable<Variance>(); } }

		/// <summary>Each property's first data (when it was made) and its last (when it was last synced).</summary>
		public IQueryable<SiteInformation> SiteInformations { get { return Properties.Select(p => new SiteInformation { LastDbInsert = p.Created, LastDbUpdate = p.LastSynchronizedOn }); } }
	}
}
