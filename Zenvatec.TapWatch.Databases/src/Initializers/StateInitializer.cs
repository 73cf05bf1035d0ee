/*
 * Seeds the State table with US states, the District of Columbia and territories, each given a
 * fixed GUID, a full name and a two-letter code. Initialize queues all 59 rows through AddState,
 * but only when the table holds no rows at all; a partly filled table is left as it is. Rows are
 * only queued on the data context and reach the database once SubmitChanges runs on that same
 * context.
 */
using System;
using System.Linq;

namespace Zenvatec.TapWatch.Databases.Initializers
{
	/// <summary>
	/// Declared without an access modifier, so the class is internal and can only be used inside
	/// this assembly.
	/// </summary>
	class StateInitializer : IInitializer
	{

		#region Private Fields

		/// <summary>
		/// Backing store for DataContext, set once by the constructor; every query and insert in
		/// this class goes through it.
		/// </summary>
		DataEntities.TapWatchDataContext _dataContext;

		#endregion


		#region Construction

		public StateInitializer(DataEntities.TapWatchDataContext dataContext)
		{
			this.DataContext = dataContext;
		}

		#endregion


		#region Public Properties

		public DataEntities.TapWatchDataContext DataContext
		{
			get { return this._dataContext; }
			private set { this._dataContext = value; }
		}

		/// <summary>
		/// Always reports true, whatever the table holds, so a caller that checks it runs
		/// Initialize every time. Initialize then returns early if any State row exists.
		/// </summary>
		public bool RequiresInitialization
		{
			get { return true; }
		}
		
		#endregion


		#region Public Methods

		public void Initialize()
		{
			Initialize(false);
		}

		/// <summary>
		/// forceCheck is not read here: the early return below happens whenever the table has any
		/// row, whatever the flag's value.
		/// </summary>
		public void Initialize(bool forceCheck)
		{
			DataEntities.TapWatchDataContext dataContext = this.DataContext;
			// Any single row blocks the whole seed, even one that is not in this list. No row is
			// compared against the list, so missing states are never added to a non-empty table.
			if (dataContext.States.Count() > 0) return;
			// The GUIDs are constants, so every database seeded here gives a state the same ID.
			// Other seed data can therefore refer to a state by that ID.
			AddState(dataContext, new Guid("{fb8c6edb-bda1-439b-b6e8-1129ae52073c}"), "Alabama", "AL");
			AddState(dataContext, new Guid("{71d75812-f28b-44dd-a094-84e4914adde5}"), "Alaska", "AK");
			// Territories and freely associated states such as American Samoa appear among the
			// states, each with its postal abbreviation as Code.
			AddState(dataContext, new Guid("{25c31190-01c4-4a43-83f8-13810ece6d92}"), "American Samoa", "AS");
			AddState(dataContext, new Guid("{0dd04834-caf0-402b-940d-36f32f23711a}"), "Arizona", "AZ");
			AddState(dataContext, new Guid("{1f42c846-3616-4cc8-9b2d-83afd1327322}"), "Arkansas", "AR");
			AddState(dataContext, new Guid("{9b3f6254-6b9a-4634-badd-8520c27490fe}"), "California", "CA");
			AddState(dataContext, new Guid("{3e66eb3b-d3db-48bd-8b32-7e9edee36766}"), "Colorado", "CO");
			AddState(dataContext, new Guid("{ce121a99-d34c-44a5-b1fa-94f4bfe32fd7}"), "Connecticut", "CT");
			AddState(dataContext, new Guid("{0bd1fa4a-786f-4edf-94af-1b3f188a6902}"), "Delaware", "DE");
			AddState(dataContext, new Guid("{f1e904a7-012a-4b9b-bc7b-628a091c6378}"), "District of Columbia", "DC");
			// Micronesia sits between the District of Columbia and Florida, and Mariana Islands
			// comes after North Dakota; nothing in this method depends on the order.
			AddState(dataContext, new Guid("{fdbf4b63-5e7a-43d0-ab25-8b07749a4165}"), "Micronesia", "FM");
			AddState(dataContext, new Guid("{c7487a8a-f532-450d-b61d-d6b46d1a23dc}"), "Florida", "FL");
			AddState(dataContext, new Guid("{e92005b7-f152-4bf3-9a50-7c8c8e63df7e}"), "Georgia", "GA");
			AddState(dataContext, new Guid("{7c351242-05da-46ea-bf04-6adf43c131e1}"), "Guam", "GU");
			AddState(dataContext, new Guid("{9be9296b-feae-4046-98af-d119964336e8}"), "Hawaii", "HI");
			AddState(dataContext, new Guid("{74de487e-65de-47ee-919d-53c28530c063}"), "Idaho", "ID");
			AddState(dataContext, new Guid("{64259ac2-c9be-48ae-8fb2-2b5287c39bde}"), "Illinois", "IL");
			AddState(dataContext, new Guid("{ba459f33-5edf-45c4-b2fa-dd9dc8827fae}"), "Indiana", "IN");
			AddState(dataContext, new Guid("{d584a56e-427c-4ee1-9892-923c71d7e677}"), "Iowa", "IA");
			AddState(dataContext, new Guid("{b9cef541-d058-47a5-ae12-609af03525be}"), "Kansas", "KS");
			AddState(dataContext, new Guid("{a9b4df99-baa5-417c-9c45-6cdbc839abe5}"), "Kentucky", "KY");
			AddState(dataContext, new Guid("{aa30007b-e16b-4591-99a9-1e4a0c61fbbc}"), "Louisiana", "LA");
			AddState(dataContext, new Guid("{5b844e6c-dce1-49f5-81cb-e4449069acb4}"), "Maine", "ME");
			AddState(dataContext, new Guid("{2eda6b14-9614-4875-bcbd-957ea0f841f7}"), "Marshall Islands", "MH");
			AddState(dataContext, new Guid("{3d36b2b4-34f7-4bb1-9774-e8c67410df01}"), "Maryland", "MD");
			AddState(dataContext, new Guid("{4d0f6c79-f201-47b2-a479-cfd5ee32d3a8}"), "Massachusetts", "MA");
			AddState(dataContext, new Guid("{3c9ee3ea-65a8-4728-9832-397a863684f7}"), "Michigan", "MI");
			AddState(dataContext, new Guid("{49797120-2f5d-4006-892f-6aa8fc689311}"), "Minnesota", "MN");
			AddState(dataContext, new Guid("{bba92b64-b86d-4165-b855-bc57c2a4d591}"), "Mississippi", "MS");
			AddState(dataContext, new Guid("{717bf02f-7675-4f76-9c86-ad13314b67c5}"), "Missouri", "MO");
			AddState(dataContext, new Guid("{a60a8b2e-a207-4b72-96c5-28e25b4fd521}"), "Montana", "MT");
			AddState(dataContext, new Guid("{70b2d875-c0c9-4fb9-9c07-b948dbb5e6e5}"), "Nebraska", "NE");
			AddState(dataContext, new Guid("{e0a07e51-686e-4b22-8bc0-907839dc153d}"), "Nevada", "NV");
			AddState(dataContext, new Guid("{c05fb1eb-4117-43f2-bf86-63f289ddd5f8}"), "New Hampshire", "NH");
			AddState(dataContext, new Guid("{94e1bdae-fc30-4b6f-be06-365aa63d8c9d}"), "New Jersey", "NJ");
			AddState(dataContext, new Guid("{000a6092-233b-46f7-954f-e6006b123bb2}"), "New Mexico", "NM");
			AddState(dataContext, new Guid("{78e8be94-b3da-435a-a92a-ad0025f2738c}"), "New York", "NY");
			AddState(dataContext, new Guid("{cd289b94-1108-453a-a12c-e6f9d6baa701}"), "North Carolina", "NC");
			AddState(dataContext, new Guid("{46673578-cd30-4a06-aa83-5bd83e40ce78}"), "North Dakota", "ND");
			AddState(dataContext, new Guid("{ff24fedb-05a4-4ae9-84de-2a7a04fc3b72}"), "Mariana Islands", "MP");
			AddState(dataContext, new Guid("{a676939a-e512-4685-8272-66d8a2c8b9f2}"), "Ohio", "OH");
			AddState(dataContext, new Guid("{92258c54-71af-4598-8760-169c3f142214}"), "Oklahoma", "OK");
			AddState(dataContext, new Guid("{6d4f4b83-eb6d-4877-be2c-ad59cc12941c}"), "Oregon", "OR");
			AddState(dataContext, new Guid("{0833e249-ed82-4aa0-83f7-bf5eb2f413a2}"), "Palau", "PW");
			AddState(dataContext, new Guid("{1d4890ea-e642-4506-8d89-a9e3c6a008ca}"), "Pennsylvania", "PA");
			AddState(dataContext, new Guid("{103a835a-0dd3-4d91-8af2-9221a36c8ad6}"), "Puerto Rico", "PR");
			AddState(dataContext, new Guid("{131be642-9b82-41ca-a0be-5c9016e95431}"), "Rhode Island", "RI");
			AddState(dataContext, new Guid("{107a9986-b051-4034-95f6-b003133009b8}"), "South Carolina", "SC");
			AddState(dataContext, new Guid("{f8a3912e-843b-4328-b148-65844035cd0f}"), "South Dakota", "SD");
			AddState(dataContext, new Guid("{4212ca56-04fc-43a7-b206-60b8332b5946}"), "Tennessee", "TN");
			AddState(dataContext, new Guid("{6407793b-1288-49b1-a4d3-62f974aec0d5}"), "Texas", "TX");
			AddState(dataContext, new Guid("{eca6a0d6-ea39-4a69-98ff-709c14209cff}"), "Utah", "UT");
			AddState(dataContext, new Guid("{9a311cc6-7a21-4b93-8d91-19bfb4b77d7c}"), "Vermont", "VT");
			AddState(dataContext, new Guid("{530fc4a7-4bf5-45bb-808a-c7b1ad8002a4}"), "Virgin Islands", "VI");
			AddState(dataContext, new Guid("{aed2cced-8974-469d-8d5b-7529265dc2dd}"), "Virginia", "VA");
			AddState(dataContext, new Guid("{68f3f8ef-57b0-4bd5-9ed5-a30ce2322a6c}"), "Washington", "WA");
			AddState(dataContext, new Guid("{61b90bdb-5d72-43c8-a144-f0792a021a05}"), "West Virginia", "WV");
			AddState(dataContext, new Guid("{52f523d9-20bf-4598-bbd7-05b12a1fea50}"), "Wisconsin", "WI");
			// This is the last of the 59 AddState calls. The method ends without saving, leaving
			// every row pending on the context.
			AddState(dataContext, new Guid("{0058c178-680b-4b96-98b0-fbbfb5e8aec7}"), "Wyoming", "WY");
		}

		#endregion


		#region Private Methods

		/// <summary>
		/// Queues one State row from the given values without checking for an existing row with
		/// that ID; Initialize relies on its empty-table check instead.
		/// </summary>
		private static void AddState(DataEntities.TapWatchDataContext dataContext, Guid id, String name, String code)
		{
			dataContext.States.InsertOnSubmit(new DataEntities.State() { ID = id, Name = name, Code = code });
		}

		#endregion

	}
}
