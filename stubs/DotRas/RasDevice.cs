// Stand-in for DotRas's RasDevice (the machine's RAS-capable devices): there are no modems here, so
// the modems are the names listed, comma-separated, in the exe's appSettings key "DotRas.Modems".
using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;

namespace DotRas
{
    /// <summary>The kinds of RAS device; only modems are listed here.</summary>
    public enum RasDeviceType
    {
        Modem
    }

    /// <summary>A RAS-capable device of this machine.</summary>
    public sealed class RasDevice
    {
        internal RasDevice(string name, RasDeviceType deviceType)
        {
            Name = name;
            DeviceType = deviceType;
        }

        public string Name { get; }

        public RasDeviceType DeviceType { get; }

        /// <summary>The modems named in the appSettings key "DotRas.Modems".</summary>
        public static ReadOnlyCollection<RasDevice> GetDevices()
        {
            string modems = ConfigurationManager.AppSettings["DotRas.Modems"] ?? string.Empty;
            return modems.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => name.Trim())
                .Where(name => name.Length > 0)
                .Select(name => new RasDevice(name, RasDeviceType.Modem))
                .ToList().AsReadOnly();
        }

        /// <summary>The device of that name and type, or null when there is none.</summary>
        public static RasDevice GetDeviceByName(string name, RasDeviceType deviceType)
        {
            return GetDevices().FirstOrDefault(d => d.DeviceType == deviceType && string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
