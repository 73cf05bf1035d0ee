/*
 * Each test builds a fresh cache database through CacheDB in a temporary folder of its own, then
 * opens TapWatchDataContext instances on it to check the results. The tests check the seeded
 * lookup tables, Rebuild and DeleteDatabaseFile, reloading lookups after a meter model loses its
 * LoggerWare index, a site saved as one object graph, and a boolean column's round trip. Build
 * always comes before GetDataContext, and NewSite loads the lookup tables before taking seeded
 * models by name. Static lookup lists such as MeterModel.ListByRdlId are shared across tests,
 * which is why the assembly attribute below runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Databases.Initializers;

// The program's lookup lists and the LoggerWare tables are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zenvatec.Tests
{
    using EntityUtility = Zenvatec.TapWatch.Databases.Initializers.EntityUtility;
    using Group = Zenvatec.TapWatch.Databases.DataEntities.Group;

    /// <summary>
    /// NewSettings puts a new GUID in every FolderPath, so no test's database file is seen by
    /// another; only the static lookup lists are shared.
    /// </summary>
    public class CacheDatabaseTests
    {
        /// <summary>Settings as Program.ApplicationConnectionSettings gives them, in a folder of this test's own.</summary>
        public static ConnectionSettings NewSettings() => new ConnectionSettings
        {
            DBName = "TapWatch.sdf",
            Folder = "Data",
            FolderPath = Path.Combine(Path.GetTempPath(), "zenvatec-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar
        };

        /// <summary>
        /// A site of two buildings of two units, each unit with a metered transmitter, and two
        /// repeaters, built with EntityUtility from the models of this database and saved.
        /// </summary>
        public static Property NewSite(TapWatchDataContext context, string code)
        {
            Update.LoadLookupTables(context);
            Property site = EntityUtility.CreateProperty("Site " + code, code);
            site.NetworkKey = Guid.NewGuid();
            // These lookups take seeded rows by exact name; First throws InvalidOperationException
            // when no row has that name.
            MeterModel meterModel = context.MeterModels.First(m => m.Name == "ista Istameter");
            UtilityType water = context.UtilityTypes.First(u => u.Name == "Water - Cold");
            TransmitterModel transmitterModel = context.TransmitterModels.First(t => t.Name == "E*1501");
            // Two buildings of two units give four units, meters, transmitters and check-in
            // states. A unit's name is building, "0", unit; for b=2 and u=1 the name is "201" and
            // the serial is 25000+2*100+1 = "25201", which the read-back test expects.
            for (int b = 1; b <= 2; b++)
            {
                Building building = EntityUtility.CreateBuilding(site, b.ToString());
                for (int u = 1; u <= 2; u++)
                {
                    Unit unit = EntityUtility.CreateUnit(site.ID, building, b + "0" + u);
                    Meter meter = EntityUtility.CreateMeter(10.0, site, unit, meterModel, water, 12, DateTime.UtcNow, "Hall", "M-" + unit.Name);
                    Transmitter transmitter = EntityUtility.CreateTransmitter(site, meter, transmitterModel, DateTime.UtcNow, "Closet", (25000 + b * 100 + u).ToString());
                    EntityUtility.CreateCheckinState(site, transmitter, 12, true, false, true, false, DateTime.UtcNow, 56, 59);
                }
            }
            // The two repeaters get serials "2500" and "2501".
            for (int r = 0; r < 2; r++)
                EntityUtility.CreateRepeater(site, DateTime.UtcNow, "Utility room", new DateTime(1998, 12, 25), "Maker", (2500 + r).ToString(), "");
            // Only the site is inserted, yet the read-back test finds its buildings, units,
            // repeaters and check-in states, so they are saved through the site's associations in
            // this one SubmitChanges.
            context.Properties.InsertOnSubmit(site);
            context.SubmitChanges();
            return site;
        }

        [Fact]
        public void BuildCreatesEveryTableWithItsSeedDataAndRebuildStartsOver()
        {
            var cacheDB = new CacheDB(NewSettings());
            cacheDB.Build();
            using (var context = cacheDB.GetDataContext())
            {
                Assert.True(context.DatabaseExists());
                // These counts are the seed data Build is expected to write; changing the seed
                // lists means changing these numbers.
                Assert.Equal(8, context.UtilityTypes.Count());
                Assert.Equal(10, context.NetworkModels.Count());
                Assert.Equal(11, context.TransmitterModels.Count());
                Assert.Equal(48, context.MeterModels.Count());
                Assert.Equal(47, context.MeterModelTransmitterModels.Count());
                Assert.True(context.States.Any(s => s.Code == "WY"));
                Assert.True(context.BugTypes.Any());
                Assert.Single(context.SystemSettings);
                Assert.True(context.DatabaseInfos.Any());
                // A seeded row keeps its fixed GUID, so code that looks it up by ID finds it.
                Assert.Equal("E*5040", context.NetworkModels.First(m => m.ID == new Guid("80073e3f-61ae-47e6-b276-bc02ead415b9")).Name);
                // Every other mapped table exists and is empty.
                Assert.Equal(0, context.Properties.Count() + context.Buildings.Count() + context.Units.Count() + context.Meters.Count()
                    + context.Transmitters.Count() + context.Repeaters.Count() + context.CheckinStates.Count() + context.ServiceNotes.Count()
                    + context.TransmitterPeriodicStates.Count() + context.DataLoggerMessages.Count() + context.Groups.Count()
                    + context.PropertyGroups.Count() + context.Appointments.Count() + context.AppointmentEvents.Count()
                    + context.AppointmentEventLogs.Count() + context.Variances.Count() + context.AccessKeys.Count()
                    + context.AccessKeyProperties.Count() + context.AccessKeyHistories.Count());
                // A row of the user's own; Rebuild must remove it.
                context.Groups.InsertOnSubmit(new Group { Name = "North" });
                context.SubmitChanges();
            }

            // After Rebuild the group is gone but the seeded utility types are back, so Rebuild
            // drops stored rows and seeds again.
            cacheDB.Rebuild();
            using (var context = cacheDB.GetDataContext())
            {
                Assert.Empty(context.Groups);
                Assert.Equal(8, context.UtilityTypes.Count());
            }

            // After the file is deleted, a new context reports that no database exists.
            cacheDB.DeleteDatabaseFile();
            using (var context = cacheDB.GetDataContext())
                Assert.False(context.DatabaseExists());
        }

        [Fact]
        public void LookupTablesLoadPastAMeterModelWithoutLoggerIndex()
        {
            var cacheDB = new CacheDB(NewSettings());
            cacheDB.Build();
            using (var context = cacheDB.GetDataContext())
            {
                // Only one meter model loses its index; the assertion then checks that a model
                // after it still gets its own RDL id, so loading goes on past the null.
                context.ExecuteCommand("UPDATE MeterModel SET LoggerWareDatabaseIndex = NULL WHERE Name = 'Osaki MTR 9124-K1 Mech.'");
                // The list is static and shared across tests, so it is cleared before each reload
                // here.
                MeterModel.ListByRdlId = null;
                Update.LoadLookupTables(context);
                Assert.Equal(10, MeterModel.GetRdlId(context.MeterModels.Single(m => m.Name == "Osaki MTR 9220-K1 Mech.").ID));

                // The other tests read the seeded lookup tables again.
                context.ExecuteCommand("UPDATE MeterModel SET LoggerWareDatabaseIndex = 5 WHERE Name = 'Osaki MTR 9124-K1 Mech.'");
                // Restoring the index and reloading puts the static list back to the seeded state;
                // without this, later tests would read a list that lacks that model.
                MeterModel.ListByRdlId = null;
                Update.LoadLookupTables(context);
            }
        }

        [Fact]
        public void SiteIsSavedAndReadBackThroughItsAssociations()
        {
            var cacheDB = new CacheDB(NewSettings());
            cacheDB.Build();
            Guid id;
            using (var context = cacheDB.GetDataContext())
                id = NewSite(context, "MC1").ID;
            using (var context = cacheDB.GetDataContext())
            {
                Property site = context.Properties.First(p => p.ID == id);
                Assert.Equal(new[] { "1", "2" }, site.Buildings.OrderBy(b => b.Name).Select(b => b.Name));
                // Building "2" units sort as "201", "202", so First gives "201".
                Unit unit = site.Buildings.First(b => b.Name == "2").Units.OrderBy(u => u.Name).First();
                Assert.Equal("201", unit.Name);
                Meter meter = unit.Meters.Single();
                Assert.Equal("ista Istameter", meter.MeterModel.Name);
                Assert.Equal("25201", meter.Transmitter.SerialNumber);
                Assert.Equal("E*1501", meter.Transmitter.TransmitterModel.Name);
                // Within one context LINQ to SQL returns a single object per key, so the
                // transmitter's property is the very object fetched above.
                Assert.Same(site, meter.Transmitter.Property);
                Assert.Equal(4, site.Units.Count());
                Assert.Equal(new[] { "2500", "2501" }, site.Repeaters.OrderBy(r => r.SerialNumber).Select(r => r.SerialNumber));
                Assert.Equal(4, site.CheckinStates.Count());

                // The query shapes the program uses: Any, Count, OrderBy, a join.
                Assert.True(context.Units.Any(u => u.PropertyID == id && u.Name == "102"));
                Assert.Equal(4, context.Transmitters.Count(t => t.PropertyID == id));
                // Ordering by building name descending, then unit name ascending, gives "2/201",
                // "2/202", "1/101", "1/102".
                var byBuilding = (from u in context.Units
                                  join b in context.Buildings on u.BuildingID equals b.ID
                                  where b.PropertyID == id
                                  orderby b.Name descending, u.Name
                                  select new { Building = b.Name, Unit = u.Name }).ToList();
                Assert.Equal(new[] { "2/201", "2/202", "1/101", "1/102" }, byBuilding.Select(x => x.Building + "/" + x.Unit));
            }
        }

        [Fact]
        public void AccessKeyKeepsItsIpConnectPermission()
        {
            var cacheDB = new CacheDB(NewSettings());
            cacheDB.Build();
            // AllowIpConnect is written as true, read back in a new context, set to false and
            // saved, then read in a third context, so both values pass through the database.
            var key = new AccessKey { ID = Guid.NewGuid(), FullName = "Pat", CompanyName = "Co", Role = "Technician", AllowIpConnect = true };
            using (var context = cacheDB.GetDataContext())
            {
                context.AccessKeys.InsertOnSubmit(key);
                context.SubmitChanges();
            }
            using (var context = cacheDB.GetDataContext())
            {
                AccessKey stored = context.AccessKeys.Single();
                Assert.True(stored.AllowIpConnect);
                stored.AllowIpConnect = false;
                context.SubmitChanges();
            }
            using (var context = cacheDB.GetDataContext())
                Assert.False(context.AccessKeys.Single().AllowIpConnect);
        }
    }
}
