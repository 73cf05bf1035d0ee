using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Databases.Initializers;

namespace Zenvatec.Tests
{
    public class CacheDatabaseTests
    {
        /// <summary>Settings as Program.ApplicationConnectionSettings gives them, in a folder of this test's own.</summary>
        public static ConnectionSettings NewSettings() => new ConnectionSettings
        {
            DBName = "TapWatch.sdf",
            Folder = "Data",
            FolderPath = Path.Combine(Path.GetTempPath(), "zenvatec-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar
        };

        [Fact]
        public void BuildCreatesEveryTableWithItsSeedDataAndRebuildStartsOver()
        {
            var cacheDB = new CacheDB(NewSettings());
            cacheDB.Build();
            using (var context = cacheDB.GetDataContext())
            {
                Assert.True(context.DatabaseExists());
                Assert.Equal(8, context.UtilityTypes.Count());
                Assert.Equal(10, context.NetworkModels.Count());
                Assert.Equal(11, context.TransmitterModels.Count());
                Assert.Equal(48, context.MeterModels.Count());
                Assert.True(context.States.Any(s => s.Code == "WY"));
                Assert.True(context.BugTypes.Any());
                Assert.Single(context.SystemSettings);
                Assert.True(context.DatabaseInfos.Any());
                Assert.Equal("E*5040", context.NetworkModels.First(m => m.ID == new Guid("80073e3f-61ae-47e6-b276-bc02ead415b9")).Name);
                // Every other mapped table exists and is empty.
                Assert.Equal(0, context.Properties.Count() + context.Buildings.Count() + context.Units.Count() + context.Meters.Count()
                    + context.Transmitters.Count() + context.Repeaters.Count() + context.CheckinStates.Count() + context.ServiceNotes.Count()
                    + context.TransmitterPeriodicStates.Count() + context.DataLoggerMessages.Count() + context.Groups.Count()
                    + context.PropertyGroups.Count() + context.Appointments.Count() + context.AppointmentEvents.Count()
                    + context.AppointmentEventLogs.Count() + context.Variances.Count() + context.AccessKeys.Count()
                    + context.AccessKeyProperties.Count() + context.AccessKeyHistories.Count());
                context.Groups.InsertOnSubmit(new Group { Name = "North" });
                context.SubmitChanges();
            }

            cacheDB.Rebuild();
            using (var context = cacheDB.GetDataContext())
            {
                Assert.Empty(context.Groups);
                Assert.Equal(8, context.UtilityTypes.Count());
            }

            cacheDB.DeleteDatabaseFile();
            using (var context = cacheDB.GetDataContext())
                Assert.False(context.DatabaseExists());
        }

        [Fact]
        public void SiteIsSavedAndReadBackThroughItsAssociations()
        {
            var cacheDB = new CacheDB(NewSettings());
            cacheDB.Build();
            Guid id;
            using (var context = cacheDB.GetDataContext())
            {
                Update.LoadLookupTables(context);
                Property created = EntityUtility.CreateTestProperty(context, Guid.NewGuid(), "Maple Court", "MC1", 2, 2, 4);
                context.Properties.InsertOnSubmit(created);
                context.SubmitChanges();
                id = created.ID;
            }
            using (var context = cacheDB.GetDataContext())
            {
                Property site = context.Properties.First(p => p.ID == id);
                Assert.Equal(new[] { "1", "2" }, site.Buildings.OrderBy(b => b.Name).Select(b => b.Name));
                Unit unit = site.Buildings.First(b => b.Name == "2").Units.OrderBy(u => u.Name).First();
                Assert.Equal("201", unit.Name);
                Meter meter = unit.Meters.Single();
                Assert.Equal("ista Istameter", meter.MeterModel.Name);
                Assert.Equal("25100", meter.Transmitter.SerialNumber);
                Assert.Equal("E*1501", meter.Transmitter.TransmitterModel.Name);
                Assert.Same(site, meter.Transmitter.Property);
                Assert.Equal(4, site.Units.Count());
                Assert.Equal(new[] { "2500", "2501" }, site.Repeaters.OrderBy(r => r.SerialNumber).Select(r => r.SerialNumber));
                Assert.Equal(6, site.CheckinStates.Count());

                // The query shapes the program uses: Any, Count, OrderBy, a join.
                Assert.True(context.Units.Any(u => u.PropertyID == id && u.Name == "102"));
                Assert.Equal(4, context.Transmitters.Count(t => t.PropertyID == id));
                var byBuilding = (from u in context.Units
                                  join b in context.Buildings on u.BuildingID equals b.ID
                                  where b.PropertyID == id
                                  orderby b.Name descending, u.Name
                                  select new { Building = b.Name, Unit = u.Name }).ToList();
                Assert.Equal(new[] { "2/201", "2/202", "1/101", "1/102" }, byBuilding.Select(x => x.Building + "/" + x.Unit));
            }
        }
    }
}
