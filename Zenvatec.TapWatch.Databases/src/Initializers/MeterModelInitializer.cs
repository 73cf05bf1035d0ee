/*
 * Seeds or refreshes meter models from a comma-separated file embedded in the assembly.
 * RequiresInitialization is true when the MeterModels table is empty. Initialize reads the file
 * only when that table is empty, unless forceCheck is true. Each line updates the meter model with
 * the same ID or inserts a new one, and every change is submitted together after the whole file
 * has been read.
 */
using System;
using System.Linq;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.TapWatch.Databases.Initializers
{
	public class MeterModelInitializer : IInitializer
	{
		public MeterModelInitializer(TapWatchDataContext dataContext)
		{
			DataContext = dataContext;
		}

		public TapWatchDataContext DataContext { get; private set; }

		public bool RequiresInitialization { get { return DataContext.MeterModels.Count() == 0; } }

		public void Initialize()
		{
			Initialize(false);
		}

		public void Initialize(bool forceCheck)
		{
			var dataContext = DataContext;
			// Proceeds when forceCheck is true or no meter models exist yet; with forceCheck false
			// and existing rows, nothing is read.
			if (!(!forceCheck && dataContext.MeterModels.Count() > 0))
			{
				var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
				using (var stream = executingAssembly.GetManifestResourceStream("Zenvatec.TapWatch.Databases.Initializers.MeterModelData.csv"))
				{
					// If the resource is not found, the method ends without changes and without a
					// submit.
					if (stream != null)
					{
						using (var streamReader = new System.IO.StreamReader(stream))
						{
							while (streamReader.Peek() >= 0)
							{
								// The fields are ID, name, count factor, code, TapWatch2Index and
								// LoggerWareDatabaseIndex, split on bare commas, so no field may
								// contain a comma. A blank line or a bad Guid or number throws
								// before SubmitChanges, and then nothing is saved.
								var fields = streamReader.ReadLine().Split(new char[] { ',' });
								var id = new Guid(fields[0]);
								var name = fields[1];
								var countFactorText = fields[2];
								var countFactor = !string.IsNullOrEmpty(countFactorText) ? int.Parse(countFactorText) : 0;
								var code = fields[3];
								var tapWatch2Index = int.Parse(fields[4]);
								var loggerWareDatabaseIndex = int.Parse(fields[5]);
								// A blank count factor becomes 0, and a blank code gives an empty
								// utility type code; otherwise the code's first character is used,
								// so "W1" gives "W".
								var utilityTypeCode = !string.IsNullOrEmpty(code) ? code.Substring(0, 1) : string.Empty;
								// Matching on ID makes a forced rerun update existing rows instead
								// of inserting duplicates.
								MeterModel meterModel = dataContext.MeterModels.Where(mm => mm.ID == id).FirstOrDefault();
								if (meterModel == null)
								{
									meterModel = new MeterModel { CreatedBy = "System", ModifiedBy = "System" };
									dataContext.MeterModels.InsertOnSubmit(meterModel);
								}
								meterModel.ID = id;
								meterModel.Name = name;
								meterModel.CountFactor = countFactor;
								meterModel.TapWatch2Index = tapWatch2Index;
								meterModel.UtilityTypeCode = utilityTypeCode;
								meterModel.LoggerWareDatabaseIndex = loggerWareDatabaseIndex;
							}
							streamReader.Close();
						}
						stream.Close();
						dataContext.SubmitChanges();
					}
				}
			}
		}
	}
}
