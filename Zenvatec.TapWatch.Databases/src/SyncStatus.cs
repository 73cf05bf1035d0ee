/*
 * Callback delegate that receives a SyncStatusChangedEventArgs and returns nothing, with no sender
 * argument.
 */
namespace Zenvatec.TapWatch.Databases {
    public delegate void SyncStatus(SyncStatusChangedEventArgs syncStatusChangedEventArgs);
}
