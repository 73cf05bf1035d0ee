using System;

namespace Zenvatec
{
    /// <summary>
    /// A collection whose changes are announced by cancellable "-ing" events and by "-ed" events;
    /// the Generator hands them to the collection's observer.
    /// </summary>
    public interface IEntityCollection
    {
        event EventHandler<ItemAddedEventArgs> ItemAdded;

        event EventHandler<ItemAddingEventArgs> ItemAdding;

        event EventHandler<ItemRemovedEventArgs> ItemRemoved;

        event EventHandler<ItemRemovingEventArgs> ItemRemoving;

        event EventHandler<ItemsClearedEventArgs> ItemsCleared;

        event EventHandler<ItemsClearingEventArgs> ItemsClearing;

        /// <summary>
        /// The type of the items, which a fetched list creates for its records.
        /// </summary>
        Type GetItemType();
    }

    public interface IEntityCollection<T> : IEntityCollection
    {
    }

    public interface IEntityExtendedCollection
    {
    }

    public interface IEntityExtendedCollection<T> : IEntityExtendedCollection
    {
    }

    public interface ISearchable
    {
    }

    public interface ISearchable<T, TCollection> : ISearchable
    {
    }
}
