/*
 * Drives DataLoggerClient.Synchronize between local cache databases and a LoggerWare database,
 * reached directly or through a device-cloud relay. Each test instance creates the Logger database
 * and points the static PgConnection at it in the constructor. Dispose disconnects the client and
 * puts back the database name saved in a field. Sync opens a context, looks up the property by ID
 * or passes null, and gathers status messages that Synced prints when a result is not Success. The
 * tests cover publishing, retrieving into a second cache, sending only local edits, refusing a
 * different property, cancelling, and the relay path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceCloud;
using Xunit;
using Zenvatec.DataLogger.EzIpClient;
using Zenvatec.TapWatch.Connectivity;
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.LoggerWare.PgDatabase;
using DatabaseResources = Zenvatec.TapWatch.Databases.Properties.Resources;
using PgSettings = Zenvatec.TapWatch.LoggerWare.PgDatabase.Properties.Settings;
using Property = Zenvatec.TapWatch.Databases.DataEntities.Property;

namespace Zenvatec.Tests
{
    /// <summary>
    /// Syncs through DataLoggerClient with a data logger whose LoggerWare database is a fresh
    /// database of its own on the test server (the direct method's settings point at that server).
    /// </summary>
    public class DataLoggerSyncTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the name from before
        /// the switch to Logger, and Dispose restores it.
        /// </summary>
        private readonly string database = PgConnection.Database;
        /// <summary>
        /// Shared by every Sync call within one test, and printed by Synced on failure.
        /// </summary>
        private readonly List<string> messages = new List<string>();

        public DataLoggerSyncTests()
        {
            LoggerWareDatabase.Create("Logger");
            PgConnection.Database = "Logger";
            // The client is static and CancelStopsASyncBeforeItPublishes calls
            // CancelSynchronization on it, so each test clears the cancel request first.
            DataLoggerClient.ClearCancelSynchronization();
        }

        public void Dispose()
        {
            DataLoggerClient.Disconnect();
            PgConnection.Database = database;
        }

        private DataLoggerStatus Sync(CacheDB cacheDB, Guid? propertyID)
        {
            using (var context = cacheDB.GetDataContext())
            {
                // A null ID passes a null property, which the tests use to sync whatever property
                // the data logger holds.
                Property property = propertyID == null ? null : context.Properties.Single(p => p.ID == propertyID);
                return DataLoggerClient.Synchronize(context, property, null, e => messages.Add(e.StatusMessage + e.Exception));
            }
        }

        private void Synced(DataLoggerStatus status)
        {
            // Any result other than Success fails, with the status message and every collected
            // message as text.
            Assert.True(status.Result == TapWatchCommand.Results.Success, status.Message + "\n" + string.Join("\n", messages));
        }

        private static CacheDB NewCache()
        {
            var cacheDB = new CacheDB(CacheDatabaseTests.NewSettings());
            cacheDB.Build();
            return cacheDB;
        }

        [Fact]
        public void DirectSyncPublishesTheSiteAndFillsAnotherCacheAndPublishesAChangedBuilding()
        {
            CacheDB office = NewCache(), laptop = NewCache();
            Property site;
            using (var context = office.GetDataContext())
                site = CacheDatabaseTests.NewSite(context, "D1");

            // Connects directly for this site. The first sync from the office cache publishes it,
            // leaving a single logger property with code D1.
            DataLoggerClient.Connect(DatabaseResources.DirectConnectionText, site);
            Assert.True(DataLoggerClient.IsConnectedRDL);
            Assert.Equal(Connection.Direct, DataLoggerClient.HowConnected);
            Synced(Sync(office, site.ID));
            Assert.Equal("D1", PgTables.TapWatchProperties.Rows.Single().Code);

            // A property not in the list: the one that the data logger holds.
            Synced(Sync(laptop, null));
            // The laptop's copy must have the same ID, four units and both repeaters.
            using (var context = laptop.GetDataContext())
            {
                Property copy = context.Properties.Single();
                Assert.Equal(site.ID, copy.ID);
                Assert.Equal(4, context.Units.Count(u => u.PropertyID == site.ID));
                Assert.Equal(new[] { "2500", "2501" }, copy.Repeaters.OrderBy(r => r.SerialNumber).Select(r => r.SerialNumber));

                // Renames building "1" and stamps both the building and the property one second
                // into the future, later than anything the earlier syncs wrote. After the next
                // sync the logger's buildings are "2" and "North".
                var building = copy.Buildings.Single(b => b.Name == "1");
                building.Name = "North";
                building.Modified = copy.Modified = DateTime.UtcNow.AddSeconds(1);
                context.SubmitChanges();
            }
            Synced(Sync(laptop, site.ID));
            Assert.Equal(new[] { "2", "North" }, PgTables.Buildings.Rows.Select(b => b.Name).OrderBy(n => n));

            // Another property's sync leaves the logger alone.
            using (var context = laptop.GetDataContext())
                CacheDatabaseTests.NewSite(context, "D2");
            Guid other;
            using (var context = laptop.GetDataContext())
                other = context.Properties.Single(p => p.Code == "D2").ID;
            // Syncing D2 while the logger holds D1 must fail and raise
            // NonMatchingPropertiesSynced. The handler is removed in finally because the event is
            // static. The logger still holds one property.
            DataLoggerClientErrorEventArgs mismatch = null;
            EventHandler<DataLoggerClientErrorEventArgs> handler = (s, e) => mismatch = e;
            DataLoggerClient.NonMatchingPropertiesSynced += handler;
            try { Assert.Equal(TapWatchCommand.Results.Failure, Sync(laptop, other).Result); }
            finally { DataLoggerClient.NonMatchingPropertiesSynced -= handler; }
            Assert.NotNull(mismatch);
            Assert.Single(PgTables.TapWatchProperties.Rows);

            // After Disconnect, HowConnected is None while HowPreviouslyConnected still reports
            // Direct.
            DataLoggerClient.Disconnect();
            Assert.Equal(Connection.None, DataLoggerClient.HowConnected);
            Assert.Equal(Connection.Direct, DataLoggerClient.HowPreviouslyConnected);
        }

        [Fact]
        public void PublishAfterARetrieveSendsOnlyWhatWasEditedHere()
        {
            CacheDB office = NewCache();
            Property site;
            using (var context = office.GetDataContext())
                site = CacheDatabaseTests.NewSite(context, "R1");
            DataLoggerClient.Connect(DatabaseResources.DirectConnectionText, site);
            Synced(Sync(office, site.ID));

            // Another installation renames a building in the data logger; here only the street address is edited.
            var renamed = PgTables.Buildings.Rows.Single(b => b.Name == "1");
            renamed.Name = "East";
            PgTables.Buildings.Update(renamed);
            PgTables.CommitPropertyChanges();
            // Gathers the Modified stamps of every building, unit, meter, transmitter and repeater
            // row in the logger, in table order. Comparing the list before and after the second
            // sync proves that no child row was rewritten.
            Func<List<DateTime>> stamps = () => PgTables.Buildings.Rows.Select(r => r.Modified).Concat(PgTables.Units.Rows.Select(r => r.Modified))
                .Concat(PgTables.Meters.Rows.Select(r => r.Modified)).Concat(PgTables.Transmitters.Rows.Select(r => r.Modified))
                .Concat(PgTables.Repeaters.Rows.Select(r => r.Modified)).ToList();
            List<DateTime> sent = stamps();
            // Only the property row changes locally, with a fresh Modified.
            using (var context = office.GetDataContext())
            {
                Property property = context.Properties.Single();
                property.StreetAddress = "1 Mill Road";
                property.Modified = DateTime.UtcNow;
                context.SubmitChanges();
            }
            // After this sync the logger has the new street address, keeps "East" from the
            // logger-side edit, and every child stamp equals the list taken earlier.
            Synced(Sync(office, site.ID));
            Assert.Equal("1 Mill Road", PgTables.TapWatchProperties.Rows.Single().StreetAddress);
            Assert.Equal(new[] { "2", "East" }, PgTables.Buildings.Rows.Select(b => b.Name).OrderBy(n => n));
            Assert.Equal(sent, stamps());
        }

        [Fact]
        public void CancelStopsASyncBeforeItPublishes()
        {
            CacheDB office = NewCache();
            Property site;
            using (var context = office.GetDataContext())
                site = CacheDatabaseTests.NewSite(context, "C1");
            DataLoggerClient.Connect(DatabaseResources.DirectConnectionText, site);
            // Counts how many times SyncEnded is raised.
            int ended = 0;
            EventHandler<EventArgs> onEnded = (s, e) => ended++;
            DataLoggerClient.SyncEnded += onEnded;
            DataLoggerStatus status;
            try
            {
                // The status callback cancels at the first message. The result is then Failure
                // carrying the cancel text, SyncEnded fires exactly once, IsSynchronizing is
                // cleared, and no property reaches the logger.
                using (var context = office.GetDataContext())
                    status = DataLoggerClient.Synchronize(context, context.Properties.Single(), null,
                        e => DataLoggerClient.CancelSynchronization("Stopped by the user"));
            }
            finally { DataLoggerClient.SyncEnded -= onEnded; }

            Assert.Equal(TapWatchCommand.Results.Failure, status.Result);
            Assert.Equal("Stopped by the user", status.Message);
            Assert.Equal(1, ended);
            Assert.False(DataLoggerClient.IsSynchronizing);
            Assert.Equal(0, PgTables.TapWatchProperties.Count);
        }

        [Fact]
        public void TapWatchComSyncGoesThroughTheDeviceCloudsRelay()
        {
            // A local cloud server with a user account, an account for logger EZ-2001, and device
            // EZ-100/2001 owned by that user. UpdateSettings points the static DeviceWebClient at
            // it.
            using (var cloud = new DeviceCloudServer(0, 0, DeviceCloudServer.SelfSignedCertificate("localhost")))
            {
                cloud.AddAccount("tapwatch", "secret");
                cloud.AddAccount("EZ-2001", "pw2001");
                cloud.AddDevice("EZ-100", "2001", "tapwatch");
                DeviceWebClient.UpdateSettings(new Settings(true) { BaseURI = cloud.BaseUri, RelayURI = cloud.RelayUri });

                // The data logger offers its LoggerWare database to the relay.
                var logger = new Device { Model = "EZ-100", SerialNumber = "2001" };
                // Signs in as the logger and registers a service of LoggerWareServiceType on the
                // configured LoggerWare port, then opens the device side of the relay for that
                // port. The finally block closes it.
                DeviceWebClient.SetDeviceUsername("EZ-100", "2001");
                DeviceWebClient.Password = "pw2001";
                var service = new Service { Type = DataLoggerClient.LoggerWareServiceType, ID = "lw", Name = "LoggerWare", Ports = { (ushort)PgSettings.Default.Port } };
                DeviceWebClient.UpsertDeviceService(logger, service);
                ProxyClient deviceRelay = DeviceWebClient.RelayForDevice(logger, new List<ushort> { (ushort)PgSettings.Default.Port });
                try
                {
                    // The site is first published directly, as in the direct test, so the logger
                    // holds T1.
                    CacheDB office = NewCache(), laptop = NewCache();
                    Property site;
                    using (var context = office.GetDataContext())
                        site = CacheDatabaseTests.NewSite(context, "T1");
                    DataLoggerClient.Connect(DatabaseResources.DirectConnectionText, site);
                    Synced(Sync(office, site.ID));

                    // Switches to the user account and marks the site as a TapWatchCom site with
                    // the logger's model and serial. Connect with AutoText then reports
                    // TapWatchCom, and PgConnection uses a port other than the configured
                    // LoggerWare port.
                    DeviceWebClient.Username = "tapwatch";
                    DeviceWebClient.Password = "secret";
                    site.IsTapWatchComSite = true;
                    site.DataLoggerModel = "EZ-100";
                    site.DataLoggerSerialNumber = "2001";
                    DataLoggerClient.Connect(DatabaseResources.AutoText, site);
                    Assert.Equal(Connection.TapWatchCom, DataLoggerClient.HowConnected);
                    Assert.NotEqual(PgSettings.Default.Port, PgConnection.Port);

                    // The laptop sync runs through the relay and copies the code, the TapWatchCom
                    // flag, the serial and four transmitters.
                    Synced(Sync(laptop, null));
                    using (var context = laptop.GetDataContext())
                    {
                        Property copy = context.Properties.Single();
                        Assert.Equal("T1", copy.Code);
                        Assert.True(copy.IsTapWatchComSite);
                        Assert.Equal("2001", copy.DataLoggerSerialNumber);
                        Assert.Equal(4, context.Transmitters.Count());
                    }
                    // Disconnect must also release the TapWatchCom connection object.
                    DataLoggerClient.Disconnect();
                    Assert.False(DataLoggerClient.TapWatchCom != null);
                }
                finally { deviceRelay.Close(); }
            }
        }
    }
}
