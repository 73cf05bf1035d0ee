// Stand-in for DotRas's RasDialer (dialing a phonebook entry over Windows RAS): no line is dialed; a dial
// on an entry whose device is a configured modem (RasDevice.cs) brings up a link at once, a connection
// kept in process memory whose far end is the address in the exe's appSettings key "DotRas.ServerAddress".
using System;
using System.Configuration;
using System.Linq;
using System.Net;

namespace DotRas
{
    /// <summary>A failed RAS operation.</summary>
    public class RasException : Exception
    {
        public RasException(string message) : base(message)
        {
        }
    }

    /// <summary>The handle of a RAS connection.</summary>
    public sealed class RasHandle
    {
    }

    /// <summary>Dials a phonebook entry.</summary>
    public sealed class RasDialer
    {
        public string EntryName { get; set; }

        /// <summary>The phonebook that holds the entry; the user's when not set.</summary>
        public string PhoneBookPath { get; set; }

        /// <summary>The number to dial instead of the entry's own, when set.</summary>
        public string PhoneNumber { get; set; }

        /// <summary>The user name and password that the far end is given (the stand-in's far end takes any).</summary>
        public NetworkCredential Credentials { get; set; }

        /// <summary>Dials the entry and returns the new connection's handle; throws RasException when it cannot.</summary>
        public RasHandle Dial()
        {
            RasPhoneBook phoneBook = new RasPhoneBook();
            phoneBook.Open(PhoneBookPath ?? RasPhoneBook.GetPhoneBookPath(RasPhoneBookType.User));
            RasEntry entry = phoneBook.Entries[EntryName];
            if (entry == null)
                throw new RasException("The phonebook has no entry named " + EntryName + ".");
            string phoneNumber = string.IsNullOrEmpty(PhoneNumber) ? entry.PhoneNumber : PhoneNumber;
            if (string.IsNullOrEmpty(phoneNumber))
                throw new RasException("The entry " + EntryName + " has no phone number to dial.");
            if (entry.Device == null || !RasDevice.GetDevices().Any(d => string.Equals(d.Name, entry.Device.Name, StringComparison.OrdinalIgnoreCase)))
                throw new RasException("The entry " + EntryName + " has no modem of this machine to dial with.");
            string serverAddress = ConfigurationManager.AppSettings["DotRas.ServerAddress"];
            if (!IPAddress.TryParse(serverAddress ?? string.Empty, out IPAddress serverIPAddress))
                throw new RasException("The remote computer did not respond (no valid DotRas.ServerAddress is configured).");

            RasConnection connection = new RasConnection(new RasHandle(), entry.Name, serverIPAddress);
            RasConnection.Add(connection);
            return connection.Handle;
        }
    }
}
