using System;

namespace Zenvatec
{
    /// <summary>
    /// Carries the object whose status is to be watched (ApplicationContext.RequestStatusWatch).
    /// </summary>
    public class StatusWatchRequestedEventArgs : EventArgs
    {
        public StatusWatchRequestedEventArgs(object watchedObject)
        {
            WatchedObject = watchedObject;
        }

        public object WatchedObject { get; private set; }
    }
}
