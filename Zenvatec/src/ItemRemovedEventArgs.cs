using System;
using System.Collections;

namespace Zenvatec
{
    /// <summary>
    /// Defines an object that contains data with regards to an item being removed from the collection
    /// </summary>
    public class ItemRemovedEventArgs : CollectionEventArgsBase
    {
        private readonly object item;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemRemovedEventArgs" /> class
        /// </summary>
        /// <param name="collection">
        /// Reference to the owning collection that raised the current event
        /// </param>
        /// <param name="item">Object that was removed from the collection</param>
        public ItemRemovedEventArgs(IEnumerable collection, object item) : base(collection) 
        {
            // No index is carried here, unlike ItemRemovingEventArgs. If the item appeared more
            // than once, its old position cannot be found from these arguments.
            this.item = item;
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
