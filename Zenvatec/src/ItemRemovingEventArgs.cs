using System;
using System.Collections;

namespace Zenvatec
{
    /// <summary>
    /// Defines an object that contains data with regards to an item being removed from the collection
    /// </summary>
    public class ItemRemovingEventArgs : CollectionEventArgsBase
    {
        private readonly int index;

        private readonly object item;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemRemovingEventArgs" /> class
        /// </summary>
        /// <param name="collection">
        /// Reference to the owning collection that raised the current event
        /// </param>
        /// <param name="index">Zero based index that the <see cref="item" /> was removed from the collection</param>
        /// <param name="item">Object that was removed from the collection</param>
        public ItemRemovingEventArgs(IEnumerable collection, int index, object item) : base(collection) 
        {
            // Index and item are stored as given and not checked against each other or against the
            // collection. Cancel starts false, so the removal goes ahead unless a handler sets it.
            // Processors reached through ProxyObserver cannot set it.
            this.item = item;
            this.index = index;
        }

        /// <summary>
        /// Gets or sets a value that when set to true will cancel the event and not remove the individual item from the collection
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Gets the zero based index that the item was removed from the collection
        /// </summary>
        public int Index 
        {
            get { return index; }
        }

        /// <summary>
        /// Gets the object that was removed from the collection
        /// </summary>
        public object Item 
        {
            get { return item; }
        }
    }
}
