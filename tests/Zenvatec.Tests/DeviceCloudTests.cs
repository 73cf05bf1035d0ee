/*
 * Checks DeviceWebClient against a local DeviceCloudServer: device listing and lookup, service
 * upsert and removal, schedules, system logs and health reports, firmware, access refusals, and
 * the TCP relay. DeviceCloudFixture starts one server for the whole class with a user account and
 * six devices, each with its own account. It points the static client settings at that server with
 * a RelayTimeout of 1000. Each test first signs in with asUser or asDevice, because the client
 * holds a single static set of credentials. Relay tests learn what happened by reading each
 * ProxyClient's log through waitForLog and drain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using DeviceCloud;
using Xunit;
using Zenvatec.DataLogger.EzIpClient;

namespace Zenvatec.Tests
{
    /// <summary>The device-cloud stand-in on this machine, with 002's settings pointed at it.</summary>
    public sealed class DeviceCloudFixture : IDisposable
    {
        /// <summary>
        /// Built with ports 0 and 0 and a self-signed certificate for localhost, and disposed with
        /// the fixture.
        /// </summary>
        public readonly DeviceCloudServer Cloud = new DeviceCloudServer(0, 0, DeviceCloudServer.SelfSignedCertificate("localhost"));

        public DeviceCloudFixture()
        {
            Cloud.AddAccount("tapwatch", "secret");
            // Each serial gets an account "EZ-" plus serial with password "pw" plus serial, which
            // is the form asDevice signs in with. Each also gets a device of model EZ-100 owned by
            // the user account.
            foreach (string serial in new[] { "1001", "1002", "1003", "1004", "1005", "1006" })
            {
                Cloud.AddAccount("EZ-" + serial, "pw" + serial);
                Cloud.AddDevice("EZ-100", serial, "tapwatch");
            }
            // The settings are static, so every test in the class talks to this server.
            DeviceWebClient.UpdateSettings(new Settings(true) { BaseURI = Cloud.BaseUri, RelayURI = Cloud.RelayUri, RelayTimeout = 1000 });
        }

        public void Dispose() { Cloud.Dispose(); }
    }

    // DeviceWebClient keeps one set of credentials, so these tests run one after another in one class.
    public class DeviceCloudTests : IClassFixture<DeviceCloudFixture>
    {
        static readonly XNamespace Ns = DeviceCloudServer.Ns;
        readonly DeviceCloudServer cloud;

        public DeviceCloudTests(DeviceCloudFixture fixture) { cloud = fixture.Cloud; }

        /// <summary>
        /// Builds a new Device each time, so it has no services fetched before. The service helper
        /// sets its ID to the type plus "-id" and gives it a single port.
        /// </summary>
        static Device device(string serial) { return new Device { Model = "EZ-100", SerialNumber = serial }; }
        static Service service(string type, ushort port) { return new Service { Type = type, ID = type + "-id", Name = type, Ports = { port } }; }
        static void asUser() { DeviceWebClient.Username = "tapwatch"; DeviceWebClient.Password = "secret"; }
        /// <summary>
        /// Signs in as the device's own account, using the same model and serial scheme the fixture
        /// registered.
        /// </summary>
        static void asDevice(string serial) { DeviceWebClient.SetDeviceUsername("EZ-100", serial); DeviceWebClient.Password = "pw" + serial; }

        [Fact]
        public void DevicesAreListedAndFetched()
        {
            // Only 1002 registers a service. Plain GetDevices() leaves out 1003 while
            // GetDevices(true) includes it. Lookup by the service name returns only 1002, which is
            // Offline and exposes port 5432.
            asDevice("1002");
            DeviceWebClient.UpsertDeviceService(device("1002"), service("LoggerWare", 5432));

            asUser();
            Assert.Contains("1003", DeviceWebClient.GetDevices(true).Select(d => d.SerialNumber));
            Assert.Equal(new[] { "1002" }, DeviceWebClient.GetDevices().Select(d => d.SerialNumber).Where(s => s == "1002" || s == "1003"));
            Assert.Equal(new[] { "1002" }, DeviceWebClient.GetDevicesByServiceName("LoggerWare").Select(d => d.SerialNumber));
            Device found = DeviceWebClient.GetDevice("EZ-100", "1002");
            Assert.Equal(DeviceStatus.Offline, found.Status);
            Assert.Equal(new ushort[] { 5432 }, found.Services.Single().Ports);
        }

        [Fact]
        public void ServiceIsUpsertedFetchedAndRemoved()
        {
            asDevice("1001");
            // Two objects for the same device: known records its service through the first upsert,
            // while fresh never fetches any.
            Device known = device("1001"), fresh = device("1001");
            DeviceWebClient.UpsertDeviceService(known, service("Web", 80));
            // A device whose services were never fetched posts again, and the cloud refuses a second one.
            Assert.Equal(409, Assert.Throws<InvalidRequestException>(() => DeviceWebClient.UpsertDeviceService(fresh, service("Web", 81))).Status);
            // Because known already holds the service, this call updates it to port 8080 instead
            // of conflicting. Removing it through fresh then leaves known with no services, and a
            // lookup on known gives 404.
            DeviceWebClient.UpsertDeviceService(known, service("Web", 8080));

            Assert.Equal(new ushort[] { 8080 }, DeviceWebClient.GetDeviceService(fresh, "Web").Ports);
            Assert.Single(DeviceWebClient.GetDeviceServices(fresh));
            Assert.Equal(200, DeviceWebClient.RemoveDeviceService(fresh, "Web").StatusCode);
            Assert.Empty(DeviceWebClient.GetDeviceServices(known));
            Assert.Equal(404, Assert.Throws<InvalidRequestException>(() => DeviceWebClient.GetDeviceService(known, "Web")).Status);
        }

        [Fact]
        public void ScheduleIsRead()
        {
            // The server schedule is Weekly at hour 3 on day-of-week 2 with no day of month.
            // GetDeviceSchedule parses it and also stores the same object on mine.Schedule.
            cloud.SetSchedule("EZ-1003", "Weekly", 3, 2, null);
            asDevice("1003");
            Device mine = device("1003");
            Schedule schedule = DeviceWebClient.GetDeviceSchedule(mine);
            Assert.Equal(IntervalKinds.Weekly, schedule.Interval);
            Assert.Equal(3, schedule.HourOfDay);
            Assert.Equal(2, schedule.DayOfWeek);
            Assert.Null(schedule.DayOfMonth);
            Assert.Same(schedule, mine.Schedule);
        }

        [Fact]
        public void SystemLogAndHealthReportAreAccepted()
        {
            asDevice("1004");
            // The text's non-ASCII character is expected to arrive as "~" in the posted XML.
            // posted[0] is the log and posted[1] the health report, in submission order.
            Assert.Equal(200, DeviceWebClient.SubmitSystemLog(device("1004"), DateTimeOffset.Now, "LoggerWare", LogLevel.Warning, "disk full \u00e9").StatusCode);
            HealthReport report = new HealthReport { CpuTemp = 41.5f, UpTime = TimeSpan.FromHours(5) };
            report.Firmware.Model = "EZ-100";
            report.Firmware["Kernel"] = "2.6.32";
            Assert.Equal(200, DeviceWebClient.SubmitHealthReport(device("1004"), report).StatusCode);

            List<XElement> posted = cloud.Posted("EZ-1004");
            Assert.Equal("disk full ~", (string)posted[0].Element(Ns + "Text"));
            Assert.Equal("2.6.32", (string)posted[1].Element(Ns + "Firmware").Element(Ns + "Kernel"));
        }

        [Fact]
        public void FirmwareIsListedAndUpdatingIsNotified()
        {
            // Adds model EZ-100 with Kernel and LoggerWare versions. GetFirmwares lists every
            // model, and GetFirmware returns one model whose components are read through the
            // indexer.
            cloud.AddFirmware("EZ-100", "Kernel", "2.6.32", "LoggerWare", "3.1");
            asUser();
            Assert.Equal("3.1", DeviceWebClient.GetFirmwares().Single(f => f.Model == "EZ-100")["LoggerWare"]);
            Assert.Equal("2.6.32", DeviceWebClient.GetFirmware("EZ-100")["Kernel"]);

            asDevice("1004");
            // Start makes the device Updatable with status Updating; Done returns it to Offline.
            DeviceWebClient.NotifyOnFirmwareUpdate(device("1004"), DeviceWebClient.UpdatingActions.Start);
            Device updating = DeviceWebClient.GetDevice("EZ-100", "1004");
            Assert.True(updating.Updatable);
            Assert.Equal(DeviceStatus.Updating, updating.Status);
            DeviceWebClient.NotifyOnFirmwareUpdate(device("1004"), DeviceWebClient.UpdatingActions.Done);
            Assert.Equal(DeviceStatus.Offline, DeviceWebClient.GetDevice("EZ-100", "1004").Status);
        }

        [Fact]
        public void FirmwareWithAnEmptyComponentIsReadWhole()
        {
            // An empty Kernel version reads back as "" and does not stop LoggerWare from being
            // read.
            cloud.AddFirmware("EZ-200", "Kernel", "", "LoggerWare", "3.2");
            asUser();
            Firmware firmware = DeviceWebClient.GetFirmware("EZ-200");
            Assert.Equal("", firmware["Kernel"]);
            Assert.Equal("3.2", firmware["LoggerWare"]);
        }

        [Fact]
        public void WrongCredentialsAndForeignDevicesAreRefused()
        {
            // With a wrong password, both listing and opening a client relay throw
            // AccessDeniedException. A device account asking for another device gets 403.
            DeviceWebClient.Username = "tapwatch";
            DeviceWebClient.Password = "wrong";
            Assert.Throws<AccessDeniedException>(() => DeviceWebClient.GetDevices());
            Assert.Throws<AccessDeniedException>(() => DeviceWebClient.RelayForClient(device("1001"), new List<ushort>()));

            asDevice("1001");
            Assert.Equal(403, Assert.Throws<InvalidRequestException>(() => DeviceWebClient.GetDevice("EZ-100", "1002")).Status);
        }

        [Fact]
        public void RelayCarriesBytesBothWaysAndClosesCleanly()
        {
            // A real listener on a loopback port chosen by the system plays the device's service.
            // The device relay offers that port, and the client relay reports the local port it
            // opened in its ServiceStart log entry.
            TcpListener service = new TcpListener(IPAddress.Loopback, 0);
            service.Start();
            ushort servicePort = (ushort)((IPEndPoint)service.LocalEndpoint).Port;
            asDevice("1005");
            ProxyClient deviceRelay = DeviceWebClient.RelayForDevice(device("1005"), new List<ushort> { servicePort });
            asUser();
            ProxyClient clientRelay = DeviceWebClient.RelayForClient(device("1005"), new List<ushort> { servicePort });
            ushort localPort = waitForLog(clientRelay, ProxyLogActions.ServiceStart).Ports[0];

            // 60000 bytes go up and 90000 come down, from different seeds so that the two
            // directions differ.
            byte[] up = bytes(60000, 1), down = bytes(90000, 2);
            using (TcpClient local = new TcpClient("127.0.0.1", localPort) { ReceiveTimeout = 10000 })
            {
                local.GetStream().Write(up, 0, up.Length);
                // Polls for up to 10 seconds until the relayed connection reaches the listener.
                // The upload was already written, so it can be read once the connection is
                // accepted.
                for (DateTime deadline = DateTime.Now.AddSeconds(10); !service.Pending() && DateTime.Now < deadline; ) Thread.Sleep(10);
                Assert.True(service.Pending());
                using (TcpClient served = service.AcceptTcpClient())
                {
                    served.ReceiveTimeout = 10000;
                    Assert.Equal(up, readAll(served, up.Length));
                    served.GetStream().Write(down, 0, down.Length);
                    Assert.Equal(down, readAll(local, down.Length));
                    // Closing the local end must reach the service as end of stream, so Read
                    // returns 0.
                    local.Close();
                    Assert.Equal(0, served.GetStream().Read(new byte[1], 0, 1));
                }
            }
            service.Stop();

            // Closing the client relay shows on the device relay as ClientDropped. Both relays
            // must then be inactive, and neither log may hold RelayFailure.
            clientRelay.Close();
            waitForLog(deviceRelay, ProxyLogActions.ClientDropped);
            deviceRelay.Close();
            Assert.False(clientRelay.Active || deviceRelay.Active);
            Assert.DoesNotContain(ProxyLogActions.RelayFailure, drain(clientRelay).Concat(drain(deviceRelay)));
        }

        [Fact]
        public void RelayAnswersPingAndCheckInAndDropsTheClient()
        {
            asDevice("1006");
            // Relays with no ports. While the client relay is open the device reports Connected,
            // with the user as ConnectedUser.
            ProxyClient deviceRelay = DeviceWebClient.RelayForDevice(device("1006"), new List<ushort>());
            asUser();
            ProxyClient clientRelay = DeviceWebClient.RelayForClient(device("1006"), new List<ushort>());
            Device connected = DeviceWebClient.GetDevice("EZ-100", "1006");
            Assert.Equal(DeviceStatus.Connected, connected.Status);
            Assert.Equal("tapwatch", connected.ConnectedUser);

            // A quiet relay stays up past RelayTimeout.
            Thread.Sleep(DeviceWebClient.Settings.RelayTimeout + 500);
            // Ping(7) comes back as a ProxyPingBack entry with port 7, and CheckIn shows as
            // DeviceCheckIn in the device relay's log.
            deviceRelay.Ping(7);
            Assert.Equal(new ushort[] { 7 }, waitForLog(deviceRelay, ProxyLogActions.ProxyPingBack).Ports);
            DeviceWebClient.CheckIn(device("1006"));
            waitForLog(deviceRelay, ProxyLogActions.DeviceCheckIn);

            // DropClient makes the device relay log ClientDropped, while the client relay logs a
            // RelayFailure whose message says the peer closed the connection.
            DeviceWebClient.DropClient(device("1006"));
            waitForLog(deviceRelay, ProxyLogActions.ClientDropped);
            Assert.Equal("Connection closed by peer.", waitForLog(clientRelay, ProxyLogActions.RelayFailure).Message);
            deviceRelay.Close();
        }

        /// <summary>
        /// Reads log entries for up to 10 seconds. Other actions are skipped without waiting, and
        /// it sleeps 10 ms only when the log is empty (None). Throws TimeoutException if the action
        /// never shows up.
        /// </summary>
        static ProxyLogEntry waitForLog(ProxyClient relay, ProxyLogActions action)
        {
            for (DateTime deadline = DateTime.Now.AddSeconds(10); DateTime.Now < deadline; )
            {
                ProxyLogEntry entry = relay.ReadLog();
                if (entry.Action == action) return entry;
                if (entry.Action == ProxyLogActions.None) Thread.Sleep(10);
            }
            throw new TimeoutException("No " + action + " in the relay log.");
        }

        static List<ProxyLogActions> drain(ProxyClient relay)
        {
            List<ProxyLogActions> actions = new List<ProxyLogActions>();
            // Stops at the first None entry, so it returns only the entries queued at this moment.
            for (ProxyLogEntry entry; (entry = relay.ReadLog()).Action != ProxyLogActions.None; ) actions.Add(entry.Action);
            return actions;
        }

        /// <summary>
        /// A fixed seed yields the same bytes on every run.
        /// </summary>
        static byte[] bytes(int count, int seed)
        {
            byte[] data = new byte[count];
            new Random(seed).NextBytes(data);
            return data;
        }

        /// <summary>
        /// Loops because Read may return fewer bytes than asked for. On end of stream it stops
        /// early and leaves the rest zero, which then fails the equality assertion.
        /// </summary>
        static byte[] readAll(TcpClient client, int count)
        {
            byte[] data = new byte[count];
            for (int read = 0, got; read < count; read += got)
                if ((got = client.GetStream().Read(data, read, count - read)) == 0) break;
            return data;
        }
    }
}
