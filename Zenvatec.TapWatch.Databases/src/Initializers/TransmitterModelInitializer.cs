/*
 * Loads transmitter model rows from a comma-separated resource embedded in this assembly. Each
 * line has six fields: ID, name, TapWatch2 index, pulses per count, system code and LoggerWare
 * database index. A row is matched by ID, and a missing one is created and queued for insert.
 * Either way, every field is overwritten from the file, so the file's values win for any matching
 * ID. One SubmitChanges call after the loop saves all changes.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;

namespace Zenvatec.TapWatch.Databases.Initializers
{
	public partial class TransmitterModelInitializer : IInitializer
	{

		#region Private Fields

		DataEntities.TapWatchDataContext _dataContext;

		#endregion


		#region Construction

		public TransmitterModelInitializer(DataEntities.TapWatchDataContext dataContext)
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

		public bool RequiresInitialization { get { return DataContext.TransmitterModels.Count() == 0; } }

		public void Initialize()
		{
			Initialize(false);
		}

		public void Initialize(bool forceCheck)
		{
			DataEntities.TapWatchDataContext dataContext = this.DataContext;
			// forceCheck makes an existing table get refreshed from the file instead of skipped.
			if (!forceCheck && dataContext.TransmitterModels.Count() > 0) return;
			Assembly thisAssembly = Assembly.GetExecutingAssembly();
			using (Stream stream = thisAssembly.GetManifestResourceStream("Zenvatec.TapWatch.Databases.Initializers.TransmitterModelData.csv"))
			{
				using (StreamReader streamReader = new StreamReader(stream))
				{
					while (streamReader.Peek() >= 0)
					{
						String[] fields = streamReader.ReadLine().Split(',');
						Guid id = new Guid(fields[0]);
						String name = fields[1];
						String tapWatch2Index = fields[2];
						// int.Parse throws on a non-numeric field here or in the sixth field. The
						// exception leaves before SubmitChanges runs, so this call writes nothing.
						int pulsesPerCount = int.Parse(fields[3]);
						String systemCode = fields[4];
						int loggerWareDatabaseIndex = int.Parse(fields[5]);
						// Matching by ID, not by name, means a renamed model in the file updates
						// its existing row instead of adding a second one.
						DataEntities.TransmitterModel transmitterModel = this.DataContext.TransmitterModels.Where(tm => tm.ID == id).FirstOrDefault();
						if (transmitterModel == null)
						{
							transmitterModel = new DataEntities.TransmitterModel() { CreatedBy = "System", ModifiedBy = "System" };
							dataContext.TransmitterModels.InsertOnSubmit(transmitterModel);
						}
						transmitterModel.ID = id;
						transmitterModel.Name = name;
						transmitterModel.PulsesPerCount = pulsesPerCount;
						transmitterModel.TapWatch2Index = tapWatch2Index;
						transmitterModel.SystemCode = systemCode;
						transmitterModel.LoggerWareDatabaseIndex = loggerWareDatabaseIndex;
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
