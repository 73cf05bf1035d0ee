/*
 * Exercises the EchoStream framework's drivers, endpoint factory and app access check. A network
 * socket driver is opened against a loopback TcpListener and exchanges bytes in both directions.
 * The other tests check the factories' kind lookups, the errors raised for a missing port or an
 * unknown kind, and that an empty token authorizes nothing.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;
using Zenvatec.EchoStream.Framework.Drivers;
using Zenvatec.EchoStream.Framework.EndPoints;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.Tests
{
    using Security = Zenvatec.EchoStream.Framework.EndPoints.Security; // not the namespace Zenvatec.Security

    public class EchoStreamTests
    {
        [Fact]
        public void NetworkSocketWritesAndReadsBytesOverTcp()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // The device string for a network socket is host:port; without the port, Open
                // fails, as the next test shows.
                Driver driver = Driver.CreateByKind(DriverNames.Kinds.NetworkSocket, "127.0.0.1:" + port);
                driver.Open();
                // Open has to connect first. The connection waits in the listener's queue until
                // AcceptTcpClient takes it, so one thread can do both.
                using (TcpClient peer = listener.AcceptTcpClient())
                {
                    Assert.True(driver.IsReady);
                    NetworkStream stream = peer.GetStream();

                    driver.Write(Encoding.ASCII.GetBytes("ping"));
                    var received = new byte[4];
                    int count = 0;
                    // NetworkStream.Read may return fewer bytes than asked for, so it loops until
                    // all four have arrived.
                    while (count < 4) { count += stream.Read(received, count, 4 - count); }
                    Assert.Equal("ping", Encoding.ASCII.GetString(received));

                    stream.Write(Encoding.ASCII.GetBytes("pong!"), 0, 5);
                    Assert.Equal("pong!", Encoding.ASCII.GetString(driver.Read(5, 2000)));
                }
                driver.Close();
                Assert.False(driver.IsReady);
            }
            finally { listener.Stop(); }
        }

        [Fact]
        public void NetworkSocketWithoutPortFailsToOpenAndCannotBeUsed()
        {
            Driver driver = Driver.CreateByKind(DriverNames.Kinds.NetworkSocket, "127.0.0.1");
            // A failed Open leaves the driver not ready, and a Write then raises
            // ConnectionNotOpenException instead of a socket error.
            var error = Assert.Throws<NetworkOpenException>(() => driver.Open());
            Assert.Contains("No port number given!", error.Message);
            Assert.False(driver.IsReady);
            Assert.Throws<ConnectionNotOpenException>(() => driver.Write(new byte[] { 1 }));
        }

        [Fact]
        public void DriverCreateByKindKnowsItsKindsOnly()
        {
            Assert.IsType<SerialPort>(Driver.CreateByKind(DriverNames.Kinds.SerialPort, "/dev/ttyS0"));
            Assert.Equal("/dev/ttyS0", Driver.CreateByKind(DriverNames.Kinds.SerialPort, "/dev/ttyS0").Device);
            // Only the kinds the factory knows are built; a name such as Modem raises
            // UnknownDriverKindException.
            Assert.Throws<UnknownDriverKindException>(() => Driver.CreateByKind("Modem"));
        }

        [Fact]
        public void SecurityEndPointCreatedByKindHasItsModelAndMarket()
        {
            Security endpoint = Security.CreateByKind("FA202");
            Assert.IsType<FA202>(endpoint);
            Assert.Equal("FA202", endpoint.ProductModelNumber);
            Assert.Equal("security", endpoint.MarketId);
            // An unknown model number raises UnknownEndPointKindException rather than returning
            // null.
            Assert.Throws<UnknownEndPointKindException>(() => Security.CreateByKind("FA999"));
        }

        [Fact]
        public void AppAccessRefusesAnEmptyToken()
        {
            // A refused token leaves every one of the flags checked below false.
            Assert.Throws<AppAccessException>(() => AppAccess.Authorize(new byte[0]));
            Assert.False(AppAccess.RawMessage);
            Assert.False(AppAccess.RawState);
            Assert.False(AppAccess.RepeaterUniqueIds);
            Assert.False(AppAccess.AppStorageIo);
            Assert.False(AppAccess.GatewayReservedConfig);
        }
    }
}
