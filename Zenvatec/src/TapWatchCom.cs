using Zenvatec.DataLogger.EzIpClient;

namespace Zenvatec
{
    /// <summary>
    /// Holds the client objects used for communications with a Data Logger.
    /// </summary>
    public class TapWatchCom
    {
        #region Properties
        /// <summary>
        /// Gets or sets the current TapWatchService instance.
        /// </summary>
        public Service TapWatchService { get; set; }
        /// <summary>
        /// Gets or sets the current Device instance.
        /// </summary>
        public Device Device { get; set; }
        /// <summary>
        /// Gets or sets the current ProxyClient instance.
        /// </summary>
        public ProxyClient ProxyClient { get; set; }
        #endregion
    }
}
