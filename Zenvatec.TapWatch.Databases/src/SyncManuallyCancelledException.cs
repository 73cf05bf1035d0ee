/*
 * Exception for a sync cancelled by hand, carrying a resource message text.
 */
using System;

namespace Zenvatec.TapWatch.Databases
{
    public class SyncManuallyCancelledException : Exception
    {
        public SyncManuallyCancelledException() : base(Properties.Resources.SyncCancelledText)
        {
        }
    }
}
