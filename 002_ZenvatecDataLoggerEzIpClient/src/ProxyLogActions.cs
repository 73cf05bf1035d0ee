namespace Zenvatec.DataLogger.EzIpClient
{
    /// <summary>
    /// Enumeration of proxy log entry actions.
    /// </summary>
    public enum ProxyLogActions
    {
        /// <summary>
        /// No action.
        /// </summary>
        None = 0,
        /// <summary>
        /// Relay session established.
        /// </summary>
        RelayStart = 1,
        /// <summary>
        /// Relay warning.
        /// </summary>
        RelayWarning = 2,
        /// <summary>
        /// Relay failure.
        /// </summary>
        RelayFailure = 3,
        /// <summary>
        /// Relay terminated.
        /// </summary>
        RelayStop = 4,
        /// <summary>
        /// Listen notification.
        /// </summary>
        ClientListen = 5,
        /// <summary>
        /// Deaf notification.
        /// </summary>
        ClientDeaf = 6,
        /// <summary>
        /// Connection notification.
        /// </summary>
        ClientOpen = 7,
        /// <summary>
        /// Connection failure notification.
        /// </summary>
        ClientFail = 8,
        /// <summary>
        /// Disconnection notification.
        /// </summary>
        ClientClose = 9,
        /// <summary>
        /// Device connection notification.
        /// </summary>
        DeviceOpen = 10,
        /// <summary>
        /// Device connection failure notification.
        /// </summary>
        DeviceFail = 11,
        /// <summary>
        /// Device disconnection notification.
        /// </summary>
        DeviceClose = 12,
        /// <summary>
        /// Ping notification.
        /// </summary>
        Ping = 13,
        /// <summary>
        /// Ping response notification.
        /// </summary>
        PingBack = 14,
        /// <summary>
        /// Dropped client notification.
        /// </summary>
        ClientDropped = 15,
        /// <summary>
        /// Check-in notification.
        /// </summary>
        DeviceCheckIn = 16,
        /// <summary>
        /// Reset notice.
        /// </summary>
        DeviceReset = 17,
    }
}
