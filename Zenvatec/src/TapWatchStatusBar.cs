using Infragistics.Win.UltraWinStatusBar;

namespace Zenvatec
{
    /// <summary>
    /// The Main window's status bar: three panels, from left to right the connection, the message
    /// and the statistics (Context writes them by position: 0, 1 and 2).
    /// </summary>
    public class TapWatchStatusBar : UltraStatusBar
    {
        public const string ConnectionPanelKey = "Connection";
        public const string MessagePanelKey = "Message";
        public const string StatisticsPanelKey = "Statistics";

        public TapWatchStatusBar()
        {
            // The order is the panels' index that Context.SetStatusBarPanel uses.
            Panels.Add(ConnectionPanelKey);
            Panels.Add(MessagePanelKey);
            Panels.Add(StatisticsPanelKey);
        }
    }
}
