/*
 * Seeds or updates network model rows from a CSV resource embedded in this assembly. Each row is
 * matched by its ID: an existing row is overwritten field by field, and a missing one is queued
 * for insert. All changes are committed by a single SubmitChanges call at the end. The work is
 * skipped when the table already holds more than nine rows, unless forceCheck is set.
 */
using System;
using System.Linq;
using Zenvatec.TapWatch.Databases.DataEntities;
using System.IO;
using System.Reflection;

namespace Zenvatec.TapWatch.Databases.Initializers
{
    public class NetworkModelInitializer : IInitializer
    {

        public NetworkModelInitializer(TapWatchDataContext dataContext)
        {
            DataContext = dataContext;
        }

        public  TapWatchDataContext DataContext { get; private set; }

        /// <summary>
        /// True while the table holds nine rows or fewer, the same threshold that Initialize(bool)
        /// checks before seeding.
        /// </summary>
        public bool RequiresInitialization { get { return DataContext.NetworkModels.Count() <= 9; } }

        public void Initialize()
        {
            Initialize(false);
        }

        public void Initialize(bool forceCheck)
        {
            var dataContext = DataContext;

            if (!forceCheck && dataContext.NetworkModels.Count() > 9) return;

            Assembly myAssembly = Assembly.GetExecutingAssembly();
            using (Stream myStream = myAssembly.GetManifestResourceStream("Zenvatec.TapWatch.Databases.Initializers.NetworkModelData.csv"))
            {
                // If the resource is missing, the method returns without touching the database.
                if (myStream == null) return;
                using (StreamReader lineReader = new StreamReader(myStream))
                {
                    while (lineReader.Peek() >= 0)
                    {
                        // Each line needs at least five comma-separated fields: ID, name, system
                        // code and two integers. A bad GUID or integer throws before
                        // SubmitChanges, so nothing from the file is saved.
                        string[] values = lineReader.ReadLine().Split(',');
                        Guid id = new Guid(values[0]);
                        string name = values[1];
                        string systemCode = values[2];
                        int loggerWareDatabaseIndex = int.Parse(values[3]);
                        int deviceType = int.Parse(values[4]);

                        // Matching by ID makes reruns update rows in place instead of adding
                        // copies.
                        var networkModel = dataContext.NetworkModels.Where(nm => nm.ID == id).FirstOrDefault();
                        if (networkModel == null)
                        {
                            networkModel = new NetworkModel();
                            DataContext.NetworkModels.InsertOnSubmit(networkModel);
                        }
                        networkModel.Modified = DateTime.UtcNow;
                        networkModel.ID = id;
                        networkModel.Name = name;
                        networkModel.SystemCode = systemCode;
                        networkModel.LoggerWareDatabaseIndex = loggerWareDatabaseIndex;
                        networkModel.DeviceType = deviceType;

                    }

                    lineReader.Close();
                }

                myStream.Close();

                // Every insert and update read from the file is committed together here.
                dataContext.SubmitChanges();
            }
        }
    }
}
