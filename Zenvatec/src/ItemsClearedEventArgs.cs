using System.Collections;

namespace Zenvatec
{
    /// <summary>
    /// Defines an object that contains data with regards to the collection being cleared
    /// </summary>
    public class ItemsClearedEventArgs : CollectionEventArgsBase
    {
        private readonly int itemsClearedCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemsClearedEventArgs" /> class
        /// </summary>
        /// <param name="collection">
        /// Reference to the owning collection that raised the current event
        /// </param>
        /// <param name="itemsClearedCount">
        /// Total non-blank items that were cleared from the collection
        /// </param>
        public ItemsClearedEventArgs(IEnumerable collection, int itemsClearedCount) : base(collection) 
        {
            // The count is stored as given and not checked against the collection. ProxyObserver
            // passes only the collection to processors, so they never see this count.
            this.itemsClearedCount = itemsClearedCount;
        }

        /// <summary>
        /// Gets the total non-blank items that were cleared from the collection
        /// </summary>
        public int ItemsClearedCount 
        {
            get { return itemsClearedCount; }
        }
    }
}
