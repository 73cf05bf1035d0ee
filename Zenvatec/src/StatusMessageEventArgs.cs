using System;

namespace Zenvatec
{
    /// <summary>
    /// Carries the new status message of ApplicationContext.StatusMessageChanged.
    /// </summary>
    public class StatusMessageEventArgs : EventArgs
    {
        public StatusMessageEventArgs(string messageText)
        {
            MessageText = messageText;
        }

        public string MessageText { get; private set; }
    }
}
