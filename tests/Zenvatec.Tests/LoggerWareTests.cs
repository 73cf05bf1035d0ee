/*
 * Runs the LoggerWare PostgreSQL layer against a live test server. A class fixture records the
 * schema version before any connection is made. The tests then migrate the database and write a
 * site's buildings, units, meters, transmitters and repeaters in one transaction. They also page
 * through log rows, look up reference data, track repeater check-ins, watch the command table's
 * notifications and toggle a single-row flag. PgConnection and PgTables are static, so a test that
 * changes Port or Local puts it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading;
using Npgsql;
using Xunit;
using Zenvatec.TapWatch.LoggerWare.PgDatabase;
using Exception = Zenvatec.TapWatch.LoggerWare.PgDatabase.Exception;
using PgSettings = Zenvatec.TapWatch.LoggerWare.PgDatabase.Properties.Settings;

namespace Zenvatec.Tests
{
    /// <summary>The fresh LoggerWare database that .ci/pg-start made, as the tests find it.</summary>
    public class LoggerWareDatabase
    {
        /// <summary>
        /// Read in the constructor, before any test opens a connection, so it shows the version the
        /// database had before migration whatever order xUnit runs the tests in.
        /// </summary>
        public int VersionBefore { get; }

        public LoggerWareDatabase()
        {
            string port = Environment.GetEnvironmentVariable("ZENVATEC_PG_PORT");
            if (!string.IsNullOrEmpty(port)) PgConnection.Port = int.Parse(port);
            VersionBefore = PgSchema.Current;
        }

        /// <summary>
        /// Makes a new, empty LoggerWare database of that name on the test server, without the
        /// plpgsql extension as .ci/pg-start makes its own, and points 005's settings and
        /// PgConnection at that server.
        /// </summary>
        public static void Create(string name)
        {
            string port = Environment.GetEnvironmentVariable("ZENVATEC_PG_PORT");
            // The chained assignment gives the settings and PgConnection the same port.
            if (!string.IsNullOrEmpty(port)) PgSettings.Default["Port"] = PgConnection.Port = int.Parse(port);
            // The connection string ends with Database= so each use appends a database name:
            // postgres to create the new database, then the new name to work inside it.
            string admin = "Server=localhost;Port=" + PgConnection.Port + ";User Id=" + PgConnection.Username + ";Database=";
            using (var connection = new NpgsqlConnection(admin + "postgres"))
            {
                connection.Open();
                // WITH (FORCE) ends other sessions on an existing database of that name so the
                // drop does not fail; the quotes keep the name's case.
                new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + name + "\" WITH (FORCE); CREATE DATABASE \"" + name + "\"", connection).ExecuteNonQuery();
            }
            using (var connection = new NpgsqlConnection(admin + name))
            {
                connection.Open();
                new NpgsqlCommand("DROP EXTENSION plpgsql", connection).ExecuteNonQuery();
            }
        }
    }

    public class LoggerWareTests : IClassFixture<LoggerWareDatabase>
    {
        private readonly LoggerWareDatabase database;

        public LoggerWareTests(LoggerWareDatabase database) { this.database = database; }

        [Fact]
        public void NewConnectionBringsAFreshDatabaseToTheLatestSchema()
        {
            Assert.Equal(0, database.VersionBefore);
            // Opening a connection migrates the schema, so closing it straight away is enough to
            // bring a fresh database to Version21.
            PgConnection.New().Close();
            Assert.Equal(SchemaVersions.Version21, PgSchema.LatestVersion);
            Assert.Equal(PgSchema.LatestVersion, PgSchema.CurrentVersion);
            Assert.False(PgSchema.UpdateNeeded);

            // Local is static, so it is reset in finally to keep later tests in the default mode.
            PgConnection.Local = false;
            try { Assert.Equal(ConnectionState.Open, PgConnection.New().State); }
            finally { PgConnection.Local = true; }

            int port = PgConnection.Port;
            // Nothing is expected to listen on port 1. New(false, false) then returns a closed
            // connection instead of throwing, and records the failure in LastError.
            PgConnection.Port = 1;
            try { Assert.Equal(ConnectionState.Closed, PgConnection.New(false, false).State); }
            finally { PgConnection.Port = port; }
            // The pair of asserts expects reading LastError to clear it: the first read holds the
            // message, the second is empty.
            Assert.NotEmpty(PgConnection.LastError);
            Assert.Empty(PgConnection.LastError);
        }

        [Fact]
        public void SiteChangesCommitInOneTransactionAndReadBack()
        {
            var site = new TapWatchProperty { ID = Guid.NewGuid(), Code = "S1", Name = "Site", NetworkKey = Guid.NewGuid(),
                InternetAddress = IPAddress.Loopback, TxIdType = TapWatchProperty.TxIdTypes.EnhancedPlusOffset,
                SecureMode = TapWatchProperty.SecureModes.NetworkKey };
            // Each child comes from its parent's New method, which the later asserts show sets the
            // link, such as a transmitter's MeterID. Nothing is stored until
            // CommitPropertyChanges.
            PgTables.TapWatchProperties.Add(site);
            Building building = site.NewBuilding(); building.Name = "A"; PgTables.Buildings.Add(building);
            Unit unit = building.NewUnit(); unit.Name = "101"; PgTables.Units.Add(unit);
            Meter meter = unit.NewMeter(); PgTables.Meters.Add(meter);
            Transmitter transmitter = meter.NewTransmitter(); transmitter.SerialNumber = 1234567; PgTables.Transmitters.Add(transmitter);
            Repeater repeater = site.NewRepeater(); repeater.SerialNumber = 7654321; PgTables.Repeaters.Add(repeater);
            var published = new DateTime(2024, 5, 6, 7, 8, 9);
            PgTables.TapWatchProperties.UpdateModifiedById(published, site.ID);
            PgTables.CommitPropertyChanges();

            TapWatchProperty stored = PgTables.TapWatchProperties.FirstOrDefault();
            Assert.Equal(site.ID, stored.ID);
            Assert.Equal(IPAddress.Loopback, stored.InternetAddress);
            Assert.Equal(TapWatchProperty.TxIdTypes.EnhancedPlusOffset, stored.TxIdType);
            Assert.Equal(TapWatchProperty.SecureModes.NetworkKey, stored.SecureMode);
            Assert.Equal(published, stored.Modified);
            // Units are read through their building, so finding the single unit proves the
            // BuildingID link was written.
            Assert.Equal("101", Assert.Single(PgTables.Buildings.GetById(building.ID).Units).Name);
            Assert.Equal(meter.ID, PgTables.Transmitters.GetBySerialNumber(1234567).MeterID);
            Assert.Equal(repeater.ID, PgTables.Repeaters.GetBySerialNumber(7654321).ID);

            building.Name = "B"; PgTables.Buildings.Update(building);
            // Deleting the unit also removes its meter and transmitter. A lookup that finds
            // nothing returns an entity whose ID is Guid.Empty rather than null.
            PgTables.Units.DeleteById(unit.ID);
            PgTables.CommitPropertyChanges();
            Assert.Equal("B", PgTables.Buildings.GetById(building.ID).Name);
            Assert.Equal(Guid.Empty, PgTables.Meters.GetById(meter.ID).ID);
            Assert.Equal(Guid.Empty, PgTables.Transmitters.GetBySerialNumber(1234567).ID);

            // A unit of a building that does not exist fails the commit: nothing of it is stored.
            Building kept = site.NewBuilding(); kept.Name = "C"; PgTables.Buildings.Add(kept);
            Unit orphan = PgTables.Units.New(); orphan.BuildingID = Guid.NewGuid(); orphan.Name = "102"; PgTables.Units.Add(orphan);
            // The unit's BuildingID points at no building, so the database rejects the commit with
            // an NpgsqlException.
            Assert.ThrowsAny<Npgsql.NpgsqlException>(() => PgTables.CommitPropertyChanges());
            Assert.Equal(Guid.Empty, PgTables.Buildings.GetById(kept.ID).ID);
            // A second commit stores nothing either: the failed batch is not kept for a retry.
            PgTables.CommitPropertyChanges();
            Assert.Equal(Guid.Empty, PgTables.Buildings.GetById(kept.ID).ID);
        }

        [Fact]
        public void LogTablesGiveNewerAndMissingRowsAndDeleteOlderOnes()
        {
            var site = new TapWatchProperty();
            // Emptying the table first means Ids holds only the five rows added below, oldest
            // first.
            PgTables.Exceptions.DeleteAllRows(true);
            for (int i = 0; i < 5; i++) PgTables.Exceptions.Add(site.NewException());
            PgTables.Exceptions.CommitChanges();
            List<long> numbers = PgTables.Exceptions.Ids.ToList();

            // Rows come newest first. A limit of 0 returns all newer rows, numbers 4 and 3 after
            // number 2, while a limit of 1 keeps only number 4.
            Assert.Equal(new[] { numbers[4], numbers[3] }, PgTables.Exceptions.GetNewer(numbers[2], 0).Select(e => e.Number));
            Assert.Equal(new[] { numbers[4] }, PgTables.Exceptions.GetNewerIds(numbers[2], 1));
            Assert.Equal(2, PgTables.Exceptions.GetNewerCount(numbers[2]));
            var have = new List<long> { numbers[0], numbers[4] };
            // With numbers 0 and 4 held, the missing rows are 3, 2 and 1, again newest first, and
            // the count agrees.
            Assert.Equal(new[] { numbers[3], numbers[2], numbers[1] }, PgTables.Exceptions.GetMissing(have, 0).Select(e => e.Number));
            Assert.Equal(3, PgTables.Exceptions.GetMissingCount(have));
            Assert.Equal(Exception.Kinds.LoggerWare, PgTables.Exceptions.GetById(numbers[0]).Kind);

            // Keeping 2 leaves the two newest rows, numbers 3 and 4, which is numbers.Skip(3).
            site.DeleteOlderExceptions(2);
            PgTables.Exceptions.CommitChanges();
            Assert.Equal(numbers.Skip(3), PgTables.Exceptions.Ids);

            TransmittersPeriodicState period = site.NewTransmittersPeriodicState();
            period.Reads.Add(new TransmittersPeriodicState.Read { SerialNumber = 42, LastHeard = new DateTime(2024, 1, 31, 13, 45, 0) });
            PgTables.TransmittersPeriodicStates.Add(period);
            PgTables.TransmittersPeriodicStates.CommitChanges();
            // An empty list of held ids makes every stored state missing, so the one just
            // committed comes back with its reads and their LastHeard times.
            TransmittersPeriodicState read = Assert.Single(site.MissingTransmittersPeriodicStates(new List<long>(), 0));
            Assert.Equal(42, Assert.Single(read.Reads).SerialNumber);
            Assert.Equal(new DateTime(2024, 1, 31, 13, 45, 0), read.Reads[0].LastHeard);
        }

        [Fact]
        public void LookupsFindModelsTimeZonesAndGatewaysBySerialNumber()
        {
            // GetBySystemCode maps a system code to a model row; the code none gives the row named
            // Other.
            Assert.Equal(2, PgTables.TransmitterModels.GetBySystemCode("FA5230").ID);
            Assert.Equal("Other", PgTables.TransmitterModels.GetBySystemCode("none").Name);
            NetworkModel model = PgTables.NetworkModels.GetBySystemCode("FA5535");
            Assert.Equal("submeter", model.SystemMarket);
            Assert.Equal("E*5040", PgTables.NetworkModels.GetBySystemCode("Ex5040B").Name);

            // A Windows time zone name is mapped to a Unix id; a name with no mapping gives null.
            Assert.Equal("US/Eastern", PgTables.TimeZones.LocalTimeZoneFromProperty("Eastern Standard Time").Id);
            Assert.Null(PgTables.TimeZones.UnixTimeZoneFromWindows("Nowhere Standard Time"));

            Gateway gateway = PgTables.Gateways.New(); gateway.Port = 3; gateway.SerialNumber = 40000;
            PgTables.Gateways.Add(gateway);
            PgTables.Gateways.CommitChanges();
            PgTables.Exceptions.Add(gateway.NewException());
            PgTables.Exceptions.CommitChanges();
            // The exception is linked to the gateway by its serial number, and its Gateway
            // property loads the gateway back with the port stored above.
            Exception logged = PgTables.Exceptions.GetByForeignId("SerialNumber", 40000).Single();
            Assert.Equal(3, logged.Gateway.Port);
        }

        [Fact]
        public void CheckInStatesOfDeletedRepeatersAreCleanedUp()
        {
            var site = new TapWatchProperty();
            Repeater unnumbered = site.NewRepeater(); PgTables.Repeaters.Add(unnumbered);
            Repeater numbered = site.NewRepeater(); numbered.SerialNumber = 3000001; PgTables.Repeaters.Add(numbered);
            PgTables.Repeaters.CommitChanges();
            // CheckUp lists repeater serial numbers that have no check-in state yet.
            Assert.Contains(3000001, PgTables.CheckInStates.CheckUp(CheckInState.Kinds.Repeater));

            CheckInState state = numbered.NewCheckInState(); state.LastHeard = DateTime.Now;
            PgTables.CheckInStates.Add(state);
            PgTables.CheckInStates.CommitChanges();
            Assert.Equal(CheckInState.Kinds.Repeater, numbered.CheckInState.Kind);
            Assert.DoesNotContain(3000001, PgTables.CheckInStates.CheckUp(CheckInState.Kinds.Repeater));

            PgTables.Repeaters.DeleteById(numbered.ID);
            PgTables.Repeaters.CommitChanges();
            // Deleting the repeater removes its check-in state; GetById then returns an empty
            // state whose SerialNumber is 0.
            Assert.Equal(0, PgTables.CheckInStates.GetById(3000001).SerialNumber);
        }

        [Fact]
        public void NewCommandIsNotifiedAndCompletedCommandCounted()
        {
            TapWatchCommands commands = PgTables.TapWatchCommands;
            TapWatchCommand command = commands.New();
            command.Username = "tester"; command.Code = TapWatchCommand.Codes.SetDateTime;
            commands.EnableNotification();
            try
            {
                Assert.False(commands.AreNewCommandsWaiting);
                commands.Add(command);
                commands.CommitChanges();
                bool waiting = false;
                // The flag may be set after CommitChanges returns, so the loop polls it for up to
                // 50 × 20 ms, about one second.
                for (int i = 0; i < 50 && !waiting; i++) { waiting = commands.AreNewCommandsWaiting; Thread.Sleep(20); }
                Assert.True(waiting);
            }
            finally { commands.DisableNotifications(); }

            // The waiting flag stays set after notifications are disabled. It clears only once the
            // command has a result and is committed.
            Assert.True(commands.AreNewCommandsWaiting);
            command.Result = TapWatchCommand.Results.Success;
            commands.Update(command);
            commands.CommitChanges();
            Assert.False(commands.AreNewCommandsWaiting);
            Assert.True(commands.AreCommandsComplete);
            Assert.Equal(TapWatchCommand.Results.Success, commands.GetById(command.ID).Result);
        }

        [Fact]
        public void FirstSupervisionWindowFlagIsSetAndCleared()
        {
            // Setting the flag twice still leaves one row, so SetFlag does not add duplicates.
            PgTables.FirstSupervisionWindowAfterPublish.SetFlag();
            PgTables.FirstSupervisionWindowAfterPublish.SetFlag();
            Assert.True(PgTables.FirstSupervisionWindowAfterPublish.GetFlag());
            Assert.Equal(1, PgTables.FirstSupervisionWindowAfterPublish.Count);
            PgTables.FirstSupervisionWindowAfterPublish.ClearFlag();
            Assert.False(PgTables.FirstSupervisionWindowAfterPublish.GetFlag());
        }
    }
}
