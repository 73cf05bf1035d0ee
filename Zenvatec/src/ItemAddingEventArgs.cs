using System;
using System.Collections;

namespace Zenvatec
{
    /// <summary>
    /// Defines an object that contains data with regards to an item being added into the collection
    /// </summary>
    public class ItemAddingEventArgs : CollectionEventArgsBase
    {
        private readonly object item;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemAddingEventArgs" /> class
        /// </summary>
        /// <param name="collection">
        /// Reference to the owning collection that raised the current event
        /// </param>
        /// <param name="item">Object that is to be added to the collection</param>
        public ItemAddingEventArgs(IEnumerable collection, object item) : base(collection) 
        {
            // Cancel starts false, so the add goes ahead unless a handler sets it. ProxyObserver
            // gives processors only the collection and the item.
            this.item = item;
        }

        /// <summary>
        /// Gets or sets a value that when set to true will cancel the event and not add the individual item to the collection
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Gets the object that is to be added to the collection
        /// </summary>
        public object Item 
        {
            get { return item; }
        }
    }
}
