// Stand-in for DotRas's RasPhoneBook and its entry collection (a Windows .pbk phonebook): the entries
// are kept in a plain text file, one line each (name, device name, phone number, tab-separated), and
// the file is written again whenever an entry is added, removed or updated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DotRas
{
    /// <summary>Whose phonebook: the current user's or the one of all users.</summary>
    public enum RasPhoneBookType
    {
        User,
        AllUsers
    }

    /// <summary>A phonebook file and its entries.</summary>
    public sealed class RasPhoneBook
    {
        public RasPhoneBook()
        {
            Entries = new RasEntryCollection(this);
        }

        internal string Path { get; private set; }

        public RasEntryCollection Entries { get; }

        /// <summary>The phonebook file in the (user's or all users') application-data folder.</summary>
        public static string GetPhoneBookPath(RasPhoneBookType phoneBookType)
        {
            Environment.SpecialFolder folder = phoneBookType == RasPhoneBookType.User
                ? Environment.SpecialFolder.ApplicationData : Environment.SpecialFolder.CommonApplicationData;
            return System.IO.Path.Combine(Environment.GetFolderPath(folder), "Microsoft", "Network", "Connections", "Pbk", "rasphone.pbk");
        }

        /// <summary>Reads the entries of the file; a missing file is an empty phonebook.</summary>
        public void Open(string phoneBookPath)
        {
            Path = phoneBookPath;
            Entries.Items.Clear();
            if (!File.Exists(phoneBookPath)) return;
            foreach (string line in File.ReadAllLines(phoneBookPath).Where(l => l.Length > 0))
            {
                string[] fields = line.Split('\t');
                RasDevice device = fields[1].Length > 0 ? new RasDevice(fields[1], RasDeviceType.Modem) : null;
                Entries.Items.Add(new RasEntry(fields[0]) { Device = device, PhoneNumber = fields[2], Owner = this });
            }
        }

        internal void Save()
        {
            if (Path == null) throw new InvalidOperationException("The phonebook has not been opened.");
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
            File.WriteAllLines(Path, Entries.Select(e => e.Name + "\t" + (e.Device == null ? string.Empty : e.Device.Name) + "\t" + e.PhoneNumber));
        }
    }

    /// <summary>The entries of a phonebook, by name.</summary>
    public sealed class RasEntryCollection : IEnumerable<RasEntry>
    {
        private readonly RasPhoneBook owner;
        internal readonly List<RasEntry> Items = new List<RasEntry>();

        internal RasEntryCollection(RasPhoneBook owner)
        {
            this.owner = owner;
        }

        public RasEntry this[string name] => Items.FirstOrDefault(e => Same(e.Name, name));

        public bool Contains(string name)
        {
            return this[name] != null;
        }

        /// <summary>Adds the entry and writes the phonebook; the name must be new.</summary>
        public void Add(RasEntry entry)
        {
            if (Contains(entry.Name)) throw new ArgumentException("The phonebook already has an entry named " + entry.Name + ".", nameof(entry));
            entry.Owner = owner;
            Items.Add(entry);
            owner.Save();
        }

        /// <summary>Removes the entry of that name and writes the phonebook; false when there is none.</summary>
        public bool Remove(string name)
        {
            RasEntry entry = this[name];
            if (entry == null) return false;
            Items.Remove(entry);
            entry.Owner = null;
            owner.Save();
            return true;
        }

        public IEnumerator<RasEntry> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
