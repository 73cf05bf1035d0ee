/*
 * Declares what the observer of a generated object handles: the Generator subscribes one observer
 * per object, with each method here as the handler of the matching entity event and, for
 * collections, of the matching collection event. Processors added through AddProcessor are what
 * the observer passes those events on to.
 */
using Zenvatec.Processors;

namespace Zenvatec
{
    /// <summary>
    /// Handles the events of a generated entity or collection by passing them to its processors.
    /// </summary>
    public interface IProxyObserver
    {
        void AddProcessor(IProcessor processor);

        void ItemAdded(object sender, ItemAddedEventArgs e);

        void ItemAdding(object sender, ItemAddingEventArgs e);

        void ItemRemoved(object sender, ItemRemovedEventArgs e);

        void ItemRemoving(object sender, ItemRemovingEventArgs e);

        void ItemsCleared(object sender, ItemsClearedEventArgs e);

        void ItemsClearing(object sender, ItemsClearingEventArgs e);

        void MethodCalled(object sender, MethodCalledEventArgs e);

        void MethodCalling(object sender, MethodCallingEventArgs e);

        void PropertyRead(object sender, PropertyReadEventArgs e);

        void PropertyReading(object sender, PropertyReadingEventArgs e);

        void PropertySet(object sender, PropertySetEventArgs e);

        void PropertySetting(object sender, PropertySettingEventArgs e);
    }
}
