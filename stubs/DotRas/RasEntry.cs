// Stand-in for DotRas's RasEntry (a phonebook entry): only the name, the device and the phone number;
// Update writes its phonebook file (RasPhoneBook.cs).
using System;

namespace DotRas
{
    /// <summary>A dial-up phonebook entry.</summary>
    public sealed class RasEntry
    {
        public RasEntry(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string PhoneNumber { get; set; }

        /// <summary>The modem that dials the entry; null leaves the entry without one, and then it cannot be dialed.</summary>
        public RasDevice Device { get; set; }

        /// <summary>The phonebook that holds the entry, or null before it is added to one.</summary>
        public RasPhoneBook Owner { get; internal set; }

        public static RasEntry CreateDialUpEntry(string name, string phoneNumber, RasDevice device)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("An entry needs a name.", nameof(name));
            return new RasEntry(name) { PhoneNumber = phoneNumber ?? string.Empty, Device = device };
        }

        /// <summary>Writes the entry's changes to its phonebook.</summary>
        public bool Update()
        {
            if (Owner == null) throw new InvalidOperationException("The entry " + Name + " is in no phonebook.");
            Owner.Save();
            return true;
        }
    }
}
