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
        ServiceStart = 5,
        /// <summary>
        /// Deaf notification.
        /// </summary>
        ServiceStop = 6,
        /// <summary>
        /// Connection notification.
        /// </summary>
        ClientConnect = 7,
        /// <summary>
        /// Connection failure notification.
        /// </summary>
        ClientWarning = 8,
        /// <summary>
        /// Disconnection notification.
        /// </summary>
        ClientDisconnect = 9,
        /// <summary>
        /// Device connection notification.
        /// </summary>
        ProxyConnect = 10,
        /// <summary>
        /// Device connection failure notification.
        /// </summary>
        ProxyWarning = 11,
        /// <summary>
        /// Device disconnection notification.
        /// </summary>
        ProxyDisconnect = 12,
        /// <summary>
        /// Ping notification.
        /// </summary>
        ProxyPing = 13,
        /// <summary>
        /// Ping response notification.
        /// </summary>
        ProxyPingBack = 14,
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
