/*
 * Event data carrying a sync status message, its outcome, any exception and a next action that
 * event handlers may change.
 */
using System;

namespace Zenvatec.TapWatch.Databases {
    public class SyncStatusChangedEventArgs : EventArgs {
        /// <summary>
        /// Fills in a successful result with no exception and Continue as the action.
        /// </summary>
        public SyncStatusChangedEventArgs(string statusMessage) : this(statusMessage, Result.Success, null, ActionToTake.Continue) { }
        public double DisplayMessageDuration = 0;
        public SyncStatusChangedEventArgs(string statusMessage, Result result, Exception exception, ActionToTake actionToTake) {
            StatusMessage = statusMessage;
            Result = result;
            Exception = exception;
            ActionToTake = actionToTake;
        }
        public string StatusMessage { get; private set; }
        public Result Result { get; private set; }
        public Exception Exception { get; private set; }
        /// <summary>
        /// The only property with a public setter, so a handler can replace the action.
        /// </summary>
        public ActionToTake ActionToTake { get; set; }
    }
}
