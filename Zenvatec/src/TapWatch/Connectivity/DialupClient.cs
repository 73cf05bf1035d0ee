using System;
using System.Linq;
using System.Net;
using DotRas;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.TapWatch.Connectivity
{
    /// <summary>
    /// The program's dial-up link to a data logger: one phonebook entry of its own, set to a modem and a
    /// number before each dial.
    /// </summary>
    public static class DialupClient
    {
        /// <summary>
        /// Name of the program's phonebook entry.
        /// </summary>
        public const string DefaultEntryName = "TapWatch3";

        /// <summary>
        /// Gets or sets the phonebook that holds the entry; the user's phonebook by default.
        /// </summary>
        public static string PhoneBookPath { get; set; } = RasPhoneBook.GetPhoneBookPath(RasPhoneBookType.User);

        /// <summary>
        /// Gets whether the entry's link is up.
        /// </summary>
        public static bool IsConnected
        {
            get { return RasConnection.GetActiveConnections().Any(c => c.EntryName == DefaultEntryName); }
        }

        /// <summary>
        /// Creates the entry on the first modem (or with none when the machine has no modem) unless the
        /// phonebook has it already.
        /// </summary>
        public static void SetupRasEntryIfNotExists()
        {
            RasPhoneBook phoneBook = OpenPhoneBook();
            if (phoneBook.Entries.Contains(DefaultEntryName)) return;
            RasDevice modem = RasDevice.GetDevices().FirstOrDefault(d => d.DeviceType == RasDeviceType.Modem);
            phoneBook.Entries.Add(RasEntry.CreateDialUpEntry(DefaultEntryName, string.Empty, modem));
        }

        /// <summary>
        /// Makes the entry anew (a database-upgrade post action, see Update.DeleteRasEntryIfExists).
        /// </summary>
        public static void DeleteDefaultRasEntryIfExistsAndCreate(object sender, EventArgs e)
        {
            OpenPhoneBook().Entries.Remove(DefaultEntryName);
            SetupRasEntryIfNotExists();
        }

        /// <summary>
        /// Dials the property's data logger: its dialing prefix, area code (when it is to be dialed),
        /// modem number and suffix, with its remote-access user name and password.
        /// </summary>
        public static string Dial(Property property, string modemName)
        {
            string areaCode = property.DataLoggerDialAreaCode == true ? property.DataLoggerModemNumberAreaCode : null;
            string phoneNumber = property.DataLoggerDialingPrefix + areaCode + property.DataLoggerModemNumber + property.DataLoggerDialingSuffix;
            return Dial(modemName, phoneNumber, property.RemoteAccessUserName, property.RemoteAccessPassword);
        }

        /// <summary>
        /// Hangs up any link of the entry, sets the entry to the modem and number and dials it. Returns
        /// the far end's IP address; throws RasException when the dial fails (no such modem, no number,
        /// no answer).
        /// </summary>
        public static string Dial(string modemName, string phoneNumber, string userName, string password)
        {
            DisconnectModem();
            SetupRasEntryIfNotExists();
            RasEntry entry = OpenPhoneBook().Entries[DefaultEntryName];
            entry.Device = RasDevice.GetDeviceByName(modemName, RasDeviceType.Modem);
            entry.PhoneNumber = phoneNumber;
            entry.Update();

            RasDialer dialer = new RasDialer
            {
                EntryName = DefaultEntryName,
                PhoneBookPath = PhoneBookPath,
                Credentials = new NetworkCredential(userName, password)
            };
            RasHandle handle = dialer.Dial();
            RasConnection connection = RasConnection.GetActiveConnections().First(c => c.Handle == handle);
            return ((RasIPInfo) connection.GetProjectionInfo(RasProjectionType.IP)).ServerIPAddress.ToString();
        }

        /// <summary>
        /// Hangs up the entry's link, if it is up.
        /// </summary>
        public static void DisconnectModem()
        {
            foreach (RasConnection connection in RasConnection.GetActiveConnections().Where(c => c.EntryName == DefaultEntryName))
                connection.HangUp();
        }

        private static RasPhoneBook OpenPhoneBook()
        {
            RasPhoneBook phoneBook = new RasPhoneBook();
            phoneBook.Open(PhoneBookPath);
            return phoneBook;
        }
    }
}
