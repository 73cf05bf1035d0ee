using System;
using System.Collections;

namespace Zenvatec
{
    /// <summary>
    /// Defines an object that contains data with regards to an item being added an collection
    /// </summary>
    public class ItemAddedEventArgs : CollectionEventArgsBase
    {
        /// <summary>
        /// Index is recorded as given. Nothing checks it against the collection.
        /// </summary>
        private readonly int index;

        private readonly object item;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemAddedEventArgs" /> class
        /// </summary>
        /// <param name="collection">
        /// Reference to the owning collection that raised the current event
        /// </param>
        /// <param name="index">
        /// Zero based index that the <see cref="item" /> was added into the collection
        /// </param>
        /// <param name="item">Object that was added to the collection</param>
        public ItemAddedEventArgs(IEnumerable collection, int index, object item) : base(collection) 
        {
            // A null item is stored as given. ProxyObserver passes Item to processors but drops
            // Index.
            this.item = item;
            this.index = index;
        }

        /// <summary>
        /// Gets the zero based index that the item was added into the collection
        /// </summary>
        public int Index 
        {
            get { return index; }
        }

        /// <summary>
        /// Gets the object that was added into the collection
        /// </summary>
        public object Item 
        {
            get { return item; }
        }
    }
}
