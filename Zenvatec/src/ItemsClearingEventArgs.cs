using System.Collections;

namespace Zenvatec
{
    /// <summary>
    /// Defines an object that contains data with regards to the collection being cleared
    /// </summary>
    public class ItemsClearingEventArgs : CollectionEventArgsBase
    {
        private readonly int itemsToClearCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemsClearingEventArgs" /> class
        /// </summary>
        /// <param name="collection">
        /// Reference to the owning collection that raised the current event
        /// </param>
        /// <param name="itemsToClearCount">
        /// Total non-blank items to be cleared from the collection
        /// </param>
        public ItemsClearingEventArgs(IEnumerable collection, int itemsToClearCount) : base(collection) 
        {
            // The count is stored as given, and zero is allowed. Cancel starts false, so the clear
            // goes ahead unless a handler sets it. ProxyObserver passes only the collection, so
            // processors can neither see the count nor cancel.
            this.itemsToClearCount = itemsToClearCount;
        }

        /// <summary>
        /// Gets or sets a value that when set to true will cancel the event and not clear the collection
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Gets the total non-blank items to be cleared from the collection
        /// </summary>
        public int ItemsToClearCount 
        {
            get { return itemsToClearCount; }
        }
    }
}
