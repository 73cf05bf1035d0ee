/*
 * Seeds a fixed list of utility types, each with a constant ID, a display name, a category letter,
 * a TapWatch2 index letter and a LoggerWare database index. Initialize calls CreateUtilityType
 * once per entry, which updates the row with that ID or queues a new one, then saves everything
 * with one SubmitChanges call.
 */
using System;
using System.Linq;

namespace Zenvatec.TapWatch.Databases.Initializers
{
	public partial class UtilityTypeInitializer : IInitializer
	{

		#region Private Fields

		DataEntities.TapWatchDataContext _dataContext;

		#endregion


		#region Construction

		public UtilityTypeInitializer(DataEntities.TapWatchDataContext dataContext)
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
		
		#endregion


		#region Public Methods

		/// <summary>
		/// True only when no utility type row exists.
		/// </summary>
		public bool RequiresInitialization { get { return DataContext.UtilityTypes.Count() == 0; } }

		public void Initialize()
		{
			Initialize(false);
		}

		public void Initialize(bool forceCheck)
		{
			// With forceCheck, existing rows with these IDs are reset to the values below instead
			// of being skipped.
			if (!forceCheck && DataContext.UtilityTypes.Count() > 0) return;
			// The last argument is the LoggerWare database index, and the eight entries use each
			// value from 1 through 8 once, though not in listing order.
			CreateUtilityType(new Guid("{7D827413-7828-40e7-9387-1F8547782087}"), "Water - All", "A", "W", 1);
			CreateUtilityType(new Guid("{F61F0881-A900-479e-A204-79327E58E6B7}"), "Water - Cold", "C", "W", 6);
			CreateUtilityType(new Guid("{64BF36F3-3DD0-422d-B72C-717B2CD767B2}"), "Water - Hot", "H", "W", 5);
			CreateUtilityType(new Guid("{90E1E3F0-624F-4ffd-B570-2108997DCB97}"), "Water - Other", "O", "W", 2);
			CreateUtilityType(new Guid("{13979375-BDDD-4759-972E-667C8A5B8203}"), "Gas", "A", "G", 4);
			CreateUtilityType(new Guid("{9C47493D-70DC-46fe-83A9-5909BC501AD4}"), "Electric", "A", "E", 3);
			CreateUtilityType(new Guid("{E72EDA74-E2AA-4b31-B9E1-CE2CEB4EBDE0}"), "Runtime", "A", "R", 8);
			CreateUtilityType(new Guid("{55D0B582-E8E5-4cd3-BEC2-8475877D0D18}"), "Other", "O", "O", 7);
			DataContext.SubmitChanges();
		}

		private void CreateUtilityType(Guid id, String name, String category, String tapWatch2Index, int loggerWareDatabaseIndex)
		{
			// Looking up by the fixed ID keeps repeated runs from adding duplicates: a second call
			// with the same ID edits the same row.
			DataEntities.UtilityType utilityType = DataContext.UtilityTypes.Where(ut => ut.ID == id).FirstOrDefault();
			if (utilityType == null)
			{
				utilityType = new DataEntities.UtilityType() { CreatedBy = "System", ModifiedBy = "System" };
				DataContext.UtilityTypes.InsertOnSubmit(utilityType);
			}
			utilityType.ID = id;
			utilityType.Name = name;
			utilityType.Category = category;
			utilityType.TapWatch2Index = tapWatch2Index;
			// Both audit fields are set again here, so an updated existing row is also marked as
			// created and modified by "System".
			utilityType.CreatedBy = "System";
			utilityType.ModifiedBy = "System";
			utilityType.LoggerWareDatabaseIndex = loggerWareDatabaseIndex;
		}
		#endregion
	}
}
