/*
 * Holds the client's configuration as plain fields. The parameterless constructor and
 * Settings(false) leave every string null and every int zero, for callers to fill in.
 * Settings(true) copies each value from the generated Properties.Settings.Default application
 * settings. Because the values are copied, later edits to an instance do not change the stored
 * defaults, and later changes to the defaults do not reach an instance already built.
 */
namespace Zenvatec.DataLogger.EzIpClient
{
    public class Settings
    {
        public string XmlContentType;
        public string ProxyContentType;
        public string BaseURI;
        public string Devices;
        public string Device;
        public string ServiceID;
        public string ServiceName;
        public string Services;
        public string Service;
        public string Schedule;
        public string SystemLog;
        public string HealthReport;
        public string Updating;
        public string DropClient;
        public string DropDevice;
        public string CheckIn;
        public string Reset;
        public string Firmwares;
        public string Firmware;
        public string RelayURI;
        public string Relay;
        /// <summary>
        /// RelayTimeout, RelaySleep and RelayLogDepth are the only numeric settings; they are zero
        /// when left unset.
        /// </summary>
        public int RelayTimeout;
        public int RelaySleep;
        public string RelayLocalIp;
        public int RelayLogDepth;
        /// <summary>
        /// Leaves every field at its type default, the same result as Settings(false).
        /// </summary>
        public Settings()
        {
        }
        /// <summary>
        /// Pass true to load every field from Properties.Settings.Default; false returns at once
        /// with all fields unset.
        /// </summary>
        public Settings(bool defaults)
        {
            if(!defaults)
            {
                return;
            }
            // One line per field copies all 25 fields from Properties.Settings.Default. A field
            // added to this class needs a matching line here, or it stays at its default under
            // Settings(true).
            XmlContentType = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.XmlContentType;
            ProxyContentType = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.ProxyContentType;
            BaseURI = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.BaseURI;
            Devices = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.Devices;
            Device = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.Device;
            ServiceID = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.ServiceID;
            ServiceName = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.ServiceName;
            Services = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.Services;
            Service = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.Service;
            Schedule = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.Schedule;
            SystemLog = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.SystemLog;
            HealthReport = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.HealthReport;
            Updating = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.Updating;
            DropClient = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.DropClient;
            DropDevice = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.DropDevice;
            CheckIn = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.CheckIn;
            Reset = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.Reset;
            Firmwares = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.Firmwares;
            Firmware = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.Firmware;
            RelayURI = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.RelayURI;
            Relay = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.Relay;
            RelayTimeout = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.RelayTimeout;
            RelaySleep = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.RelaySleep;
            RelayLocalIp = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.RelayLocalIp;
            RelayLogDepth = global::Zenvatec.DataLogger.EzIpClient.Properties.Settings.Default.RelayLogDepth;
        }
    }
}
