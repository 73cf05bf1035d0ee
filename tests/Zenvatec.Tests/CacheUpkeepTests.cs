/*
 * Exercises upkeep of the local cache database: the version check with its upgrade from 1.43 to
 * 1.44, purging of old log rows, compact and repair, deleting a property together with its child
 * rows, and publishing a site to a LoggerWare database and then retrieving it into a second cache.
 * Each test builds a fresh CacheDB from CacheDatabaseTests.NewSettings and seeds sites through
 * CacheDatabaseTests.NewSite. The counts asserted below expect each seeded site to have two
 * buildings, four units, four meters, four transmitters and two repeaters. The Status recorder
 * collects messages so that failed assertions can print them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Databases.Initializers;
using Zenvatec.TapWatch.LoggerWare.PgDatabase;
using Property = Zenvatec.TapWatch.Databases.DataEntities.Property;
using NetworkModel = Zenvatec.TapWatch.Databases.DataEntities.NetworkModel;

namespace Zenvatec.Tests
{
    public class CacheUpkeepTests
    {
        /// <summary>
        /// IStatus sink that keeps every message line and the final Completed flag, and ignores
        /// Cancellable and NonCancellable. Success stays null until Completed is called, so
        /// Assert.True(status.Success) also fails if maintenance never reports completion.
        /// </summary>
        private class Status : IStatus
        {
            public readonly List<string> Lines = new List<string>();
            public bool? Success;
            public void AddStatusMsgLine(string msg) { Lines.Add(msg); }
            public void Completed(bool success) { Success = success; }
            public void Cancellable() { }
            public void NonCancellable() { }
        }

        /// <summary>
        /// Seeds the site in a short-lived context of its own. Callers that change the site fetch
        /// it again by ID in their own context, as the purge test does.
        /// </summary>
        private static Property NewSite(CacheDB cacheDB, string code)
        {
            using (var context = cacheDB.GetDataContext())
                return CacheDatabaseTests.NewSite(context, code);
        }

        /// <summary>Takes a built cache database back to version 1.43: CheckinState has no NetworkModelID yet.</summary>
        internal static void MakeVersion143(TapWatchDataContext context)
        {
            // Dropping the column and leaving a single 1.43 DatabaseInfo row is the state in which
            // the first test expects CheckDatabaseVersion to report Success and add a 1.44 row.
            context.ExecuteCommand("ALTER TABLE CheckinState DROP COLUMN NetworkModelID");
            context.ExecuteCommand("DELETE FROM DatabaseInfo");
            context.DatabaseInfos.InsertOnSubmit(new DatabaseInfo { ID = Guid.NewGuid(), Modified = DateTime.UtcNow, Version = "1.43" });
            context.SubmitChanges();
        }

        [Fact]
        public void OlderDatabaseIsUpgradedAndNewerOneRefused()
        {
            var cacheDB = new CacheDB(CacheDatabaseTests.NewSettings());
            cacheDB.Build();
            using (var context = cacheDB.GetDataContext())
            {
                MakeVersion143(context);
                Assert.Equal(Update.ResultCode.Success, Update.CheckDatabaseVersion(context, null, null).ResultCode);
                Assert.Contains("1.44", context.DatabaseInfos.Select(d => d.Version));
                // The UPDATE matches no rows because of WHERE 1 = 0, so it returns 0. Its only job
                // is to prove that the NetworkModelID column exists again: the command would fail
                // if the upgrade had not re-added it.
                Assert.Equal(0, context.ExecuteCommand("UPDATE CheckinState SET NetworkModelID = NULL WHERE 1 = 0"));

                // Empties NetworkModel, then runs Setup and PopulateLookupTables to check that the
                // lookup rows are rebuilt: ten models in the table, and the static NetworkModel
                // lists map system code "FA5570" back to a model of that name.
                context.ExecuteCommand("DELETE FROM NetworkModel");
                Update.Setup(context, null);
                Assert.Equal(Update.ResultCode.Success, Update.PopulateLookupTables().ResultCode);
                Assert.Equal(10, context.NetworkModels.Count());
                Assert.Equal("FA5570", NetworkModel.ListById[NetworkModel.GetIdBySystemCode("FA5570")].Name);

                // A 9.99 row makes the database newer than the program, and CheckDatabaseVersion
                // then answers OlderProgramVersion instead of Success.
                context.DatabaseInfos.InsertOnSubmit(new DatabaseInfo { ID = Guid.NewGuid(), Modified = DateTime.UtcNow, Version = "9.99" });
                context.SubmitChanges();
                Assert.Equal(Update.ResultCode.OlderProgramVersion, Update.CheckDatabaseVersion(context, null, null).ResultCode);
            }
        }

        [Fact]
        public void PurgesRemoveOnlyRowsOlderThanTheirCutoff()
        {
            var cacheDB = new CacheDB(CacheDatabaseTests.NewSettings());
            cacheDB.Build();
            Property site = NewSite(cacheDB, "P1");
            using (var context = cacheDB.GetDataContext())
            {
                // One appointment with two completed events on the seeded site, dated 10 days ago
                // and 1 day ago.
                var appointment = new Appointment { ID = Guid.NewGuid() };
                context.Appointments.InsertOnSubmit(appointment);
                foreach (int daysAgo in new[] { 10, 1 })
                    context.AppointmentEvents.InsertOnSubmit(new AppointmentEvent { ID = Guid.NewGuid(), PropertyID = site.ID, AppointmentID = appointment.ID,
                        Start = DateTime.UtcNow.AddDays(-daysAgo), End = DateTime.UtcNow.AddDays(-daysAgo), Status = "Completed" });
                context.SubmitChanges();

                // With a 5-day cutoff the 10-day event goes and the 1-day event stays. A cutoff of
                // -1 then removes nothing, so a single event remains.
                Update.PurgeLogByDays(context, Update.LogTable.AppointmentEvent, 5);
                Assert.Single(context.AppointmentEvents);
                Update.PurgeLogByDays(context, Update.LogTable.AppointmentEvent, -1);
                Assert.Single(context.AppointmentEvents);

                // Retention of a site: check-ins older than its retention days go, the others stay.
                Property stored = context.Properties.First(p => p.ID == site.ID);
                // Takes whichever check-in row comes first, moves it to this site and backdates it
                // 30 days, so it falls well outside the 5-day retention.
                stored.LogDataRetentionDays = 5;
                CheckinState old = context.CheckinStates.First();
                old.PropertyID = site.ID;
                old.Created = DateTime.UtcNow.AddDays(-30);
                context.SubmitChanges();
                int before = context.CheckinStates.Count();
                var status = new Status();
                // PurgeData returns true and removes exactly that one row, so the count drops by
                // one from before.
                Assert.True(Update.PurgeData(context, Update.LogTable.CheckinState, stored, Update.PurgeType.LogDataRetentionDays, status, null));
                Assert.Equal(before - 1, context.CheckinStates.Count());
                // With a retention of 0 days PurgeData returns false; only the return value is
                // checked here.
                stored.LogDataRetentionDays = 0;
                Assert.False(Update.PurgeData(context, Update.LogTable.CheckinState, stored, Update.PurgeType.LogDataRetentionDays, status, null));

                // With 5-day retention and PurgeDataAfterSync set, PurgeDataAllProperties must
                // stamp LogDataLastPurged on the site. The status lines become the failure message
                // if it does not.
                stored.LogDataRetentionDays = 5;
                stored.PurgeDataAfterSync = true;
                context.SubmitChanges();
                Update.PurgeDataAllProperties(context, 7, status, null);
                Assert.True(context.Properties.First(p => p.ID == site.ID).LogDataLastPurged != null, string.Join("|", status.Lines));
            }
        }

        [Fact]
        public void CompactAndRepairKeepTheData()
        {
            ConnectionSettings settings = CacheDatabaseTests.NewSettings();
            var cacheDB = new CacheDB(settings);
            cacheDB.Build();
            Property site = NewSite(cacheDB, "M1");
            // Maintenance runs on the same settings as the cache, and IsMaintanable must be true
            // before MaintDbAndRestore is tried.
            var maintenance = new SqlCeMaintenance(settings, 1000);
            Assert.True(maintenance.IsMaintanable);
            var status = new Status();
            // The sink is attached before MaintDbAndRestore runs, so its Completed call and its
            // message lines are captured for the assertions below.
            maintenance.StatusSink = status;
            using (var context = cacheDB.GetDataContext())
                maintenance.MaintDbAndRestore(true, true, context);

            Assert.True(status.Success, string.Join(Environment.NewLine, status.Lines));
            Assert.True(maintenance.GetProductionDbSizeMB(3) > 0);
            // Passes if either the maintenance log file exists or some status lines were written.
            Assert.True(File.Exists(maintenance.MaintDbLogFullFilePath) || status.Lines.Count > 0);
            // A new context after maintenance shows that the seeded site still has its four
            // transmitters.
            using (var context = cacheDB.GetDataContext())
                Assert.Equal(4, context.Transmitters.Count(t => t.PropertyID == site.ID));
        }

        [Fact]
        public void DeletedPropertyTakesItsRowsWithIt()
        {
            ConnectionSettings settings = CacheDatabaseTests.NewSettings();
            var cacheDB = new CacheDB(settings);
            cacheDB.Build();
            Property kept = NewSite(cacheDB, "K1");
            Property gone = NewSite(cacheDB, "D1");

            // Delete takes the ID and the settings rather than a context, and it records the
            // deleted code in the static DeletedPropertyCode.
            Property.Delete(gone.ID, settings);

            Assert.Equal("D1", Property.DeletedPropertyCode);
            // Both sites started with four meters each, so eight in all. After the delete only the
            // kept site's four remain, and no child table keyed by PropertyID holds rows of the
            // deleted site.
            using (var context = cacheDB.GetDataContext())
            {
                Assert.False(context.Properties.Any(p => p.ID == gone.ID));
                Assert.False(context.Buildings.Any(b => b.PropertyID == gone.ID));
                Assert.False(context.Units.Any(u => u.PropertyID == gone.ID));
                Assert.False(context.Transmitters.Any(t => t.PropertyID == gone.ID));
                Assert.False(context.Repeaters.Any(r => r.PropertyID == gone.ID));
                Assert.Equal(4, context.Meters.Count());
                Assert.Equal(4, context.Units.Count(u => u.PropertyID == kept.ID));
            }
        }

        [Fact]
        public void PublishedSiteIsRetrievedIntoAnotherCacheDatabase()
        {
            // A LoggerWare database of this test's own on the server that .ci/pg-start runs.
            LoggerWareDatabase.Create("CacheSync");
            // Saves the current database name, closes every connection and switches to CacheSync.
            // The finally block closes connections again and restores the name so that later tests
            // use the original database.
            string database = PgConnection.Database;
            PgConnection.CloseAll();
            PgConnection.Database = "CacheSync";
            try
            {
                PgConnection.New();
                var publisher = new CacheDB(CacheDatabaseTests.NewSettings());
                publisher.Build();
                Property site = NewSite(publisher, "S1");
                var messages = new List<string>();
                // Collects each status message with any exception text; the joined messages serve
                // as the failure message.
                SyncStatus status = e => messages.Add(e.StatusMessage + e.Exception);
                using (var context = publisher.GetDataContext())
                    Assert.True(Property.SynchronizePublish(null, context, context.Properties.First(p => p.ID == site.ID), status), string.Join("\n", messages));

                // A second, empty cache acts as the retriever. It gets a local Property row
                // carrying the published ID, name and code before SynchronizeRetrieve fills in the
                // rest from PgTables.
                var retriever = new CacheDB(CacheDatabaseTests.NewSettings());
                retriever.Build();
                using (var context = retriever.GetDataContext())
                {
                    // Single() requires the CacheSync database to hold exactly the one published
                    // property.
                    TapWatchProperty rdlProperty = PgTables.TapWatchProperties.Rows.Single();
                    var local = new Property { ID = rdlProperty.ID, Name = rdlProperty.Name, Code = rdlProperty.Code };
                    context.Properties.InsertOnSubmit(local);
                    context.SubmitChanges();
                    Assert.True(Property.SynchronizeRetrieve(context, local, rdlProperty, new SystemInfo(), PgTables.Gateways.Rows,
                        true, false, false, status, null, false, null), string.Join("\n", messages));
                }
                // A new context reads back what the retrieve wrote: same ID and code, buildings
                // "1" and "2", four units, four transmitters, two repeaters, and each
                // transmitter's meter linked to the expected meter model.
                using (var context = retriever.GetDataContext())
                {
                    Property copy = context.Properties.Single();
                    Assert.Equal(site.ID, copy.ID);
                    Assert.Equal("S1", copy.Code);
                    Assert.Equal(new[] { "1", "2" }, copy.Buildings.OrderBy(b => b.Name).Select(b => b.Name));
                    Assert.Equal(new[] { "101", "102", "201", "202" }, context.Units.OrderBy(u => u.Name).Select(u => u.Name));
                    Assert.Equal(new[] { "25101", "25102", "25201", "25202" }, copy.Transmitters.OrderBy(t => t.SerialNumber).Select(t => t.SerialNumber));
                    Assert.Equal(new[] { "2500", "2501" }, copy.Repeaters.OrderBy(r => r.SerialNumber).Select(r => r.SerialNumber));
                    Assert.All(copy.Transmitters, t => Assert.Equal("ista Istameter", t.Meter.MeterModel.Name));
                }
            }
            finally
            {
                PgConnection.CloseAll();
                PgConnection.Database = database;
            }
        }
    }
}
