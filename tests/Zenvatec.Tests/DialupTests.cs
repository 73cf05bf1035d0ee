/*
 * Tests the dial-up client against a RAS phone book kept in a temporary file for each test. One
 * test checks that the default entry is created once, kept on a second setup and replaced by a
 * blank one on request. The other dials through the modem named Test Modem and then hangs up.
 * DialupClient's phone book path and connection state are static, so each test sets the path
 * before anything else.
 */
using System;
using System.Configuration;
using System.IO;
using DotRas;
using Xunit;
using Zenvatec.TapWatch.Connectivity;
using Property = Zenvatec.TapWatch.Databases.DataEntities.Property;

namespace Zenvatec.Tests
{
    public class DialupTests
    {
        public DialupTests()
        {
            // xUnit makes a new instance for each test, so every test gets its own folder and
            // starts with no phone book entry.
            DialupClient.PhoneBookPath = Path.Combine(Path.GetTempPath(), "zenvatec-" + Guid.NewGuid().ToString("N"), "rasphone.pbk");
        }

        private static RasEntry DefaultEntry()
        {
            var phoneBook = new RasPhoneBook();
            // The file is opened anew on each call, so it reads back what the client last wrote.
            phoneBook.Open(DialupClient.PhoneBookPath);
            return phoneBook.Entries[DialupClient.DefaultEntryName];
        }

        [Fact]
        public void DefaultEntryIsCreatedOnceAndMadeAnew()
        {
            DialupClient.SetupRasEntryIfNotExists();
            RasEntry entry = DefaultEntry();
            Assert.Equal("Test Modem", entry.Device.Name);
            entry.PhoneNumber = "5551234";
            entry.Update();

            DialupClient.SetupRasEntryIfNotExists();
            Assert.Equal("5551234", DefaultEntry().PhoneNumber);

            DialupClient.DeleteDefaultRasEntryIfExistsAndCreate(null, null);
            Assert.Equal(string.Empty, DefaultEntry().PhoneNumber);
        }

        [Fact]
        public void DialReachesTheConfiguredFarEndAndHangsUp()
        {
            var property = new Property { DataLoggerDialingPrefix = "9,", DataLoggerModemNumberAreaCode = "555",
                DataLoggerDialAreaCode = true, DataLoggerModemNumber = "1234567", RemoteAccessUserName = "logger", RemoteAccessPassword = "pw" };
            Assert.Equal(ConfigurationManager.AppSettings["DotRas.ServerAddress"], DialupClient.Dial(property, "Test Modem"));
            Assert.True(DialupClient.IsConnected);
            // Prefix, area code and number are joined because DialAreaCode is true: "9," + "555" +
            // "1234567" gives "9,5551234567".
            Assert.Equal("9,5551234567", DefaultEntry().PhoneNumber);

            DialupClient.DisconnectModem();
            Assert.False(DialupClient.IsConnected);
            // A device name that does not exist fails with RasException and leaves no connection
            // up.
            Assert.Throws<RasException>(() => DialupClient.Dial("No Such Modem", "5551234", "logger", "pw"));
            Assert.False(DialupClient.IsConnected);
        }
    }
}
