/*
 * Seeds the links between meter models and transmitter models from a comma-separated resource
 * embedded in this assembly. Each line names a meter model and a transmitter model, and both are
 * looked up by Name in the shared data context. A link row is queued only when no row already
 * joins those two IDs, so the meter and transmitter model tables must already hold every named
 * row. One SubmitChanges call after the whole file is read saves all queued links.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;

namespace Zenvatec.TapWatch.Databases.Initializers
{
	public partial class MeterModelTransmitterModelInitializer : IInitializer
	{

		#region Private Fields

		DataEntities.TapWatchDataContext _dataContext;

		#endregion


		#region Construction

		public MeterModelTransmitterModelInitializer(DataEntities.TapWatchDataContext dataContext)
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
		/// True only when the link table is empty; a single existing row means no work is reported.
		/// </summary>
		public bool RequiresInitialization { get { return DataContext.MeterModelTransmitterModels.Count() == 0; } }

		public void Initialize()
		{
			Initialize(false);
		}

		public void Initialize(bool forceCheck)
		{
			DataEntities.TapWatchDataContext dataContext = this.DataContext;
			// Without forceCheck, a non-empty table skips the import. With it, every line is
			// reread and only the missing pairs are added.
			if (!forceCheck && dataContext.MeterModelTransmitterModels.Count() > 0) return;
			Assembly thisAssembly = Assembly.GetExecutingAssembly();
			if (thisAssembly == null) return;
			using (Stream stream = thisAssembly.GetManifestResourceStream("Zenvatec.TapWatch.Databases.Initializers.MeterModelTransmitterModelData.csv"))
			{
				if (stream == null) return;
				using (StreamReader streamReader = new StreamReader(stream))
				{
					while (streamReader.Peek() >= 0)
					{
						// Only the first two fields are used and extra fields are ignored. Values
						// are not trimmed, so a line "A, B" looks up " B" with its leading space.
						String[] fields = streamReader.ReadLine().Split(',');
						String meterModelPart = fields[0];
						String transmitterModelPart = fields[1];
						DataEntities.MeterModel meterModel = dataContext.MeterModels.Where(mm => mm.Name == meterModelPart).FirstOrDefault();
						DataEntities.TransmitterModel transmitterModel = dataContext.TransmitterModels.Where(tm => tm.Name == transmitterModelPart).FirstOrDefault();
						DataEntities.MeterModelTransmitterModel meterModelTransmitterModel = dataContext.MeterModelTransmitterModels.Where(mmtm => mmtm.TransmitterModelID == transmitterModel.ID && mmtm.MeterModelID == meterModel.ID).FirstOrDefault();
						if (meterModelTransmitterModel != null) continue;
						meterModelTransmitterModel = new DataEntities.MeterModelTransmitterModel() { ID = Guid.NewGuid(), CreatedBy = "System", ModifiedBy = "System" };
						dataContext.MeterModelTransmitterModels.InsertOnSubmit(meterModelTransmitterModel);
						meterModelTransmitterModel.TransmitterModel = transmitterModel;
						meterModelTransmitterModel.MeterModel = meterModel;
					}
					streamReader.Close();
				}
				stream.Close();
				dataContext.SubmitChanges();
			}
		}

		#endregion

	}
}
