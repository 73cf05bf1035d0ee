/*
 * Wraps BindingList<T> so that every single-item insert, remove, replace and clear first raises a
 * cancellable "-ing" event and, only when no handler cancels, performs the change and raises the
 * matching "-ed" event. The six handler fields sit behind add/remove accessors marked
 * Synchronized. The four overridden hooks (InsertItem, RemoveItem, SetItem, ClearItems) are what
 * base members such as Add, Insert, RemoveAt, the indexer setter and Clear reach, so those calls
 * are the ones that can be vetoed. The bulk and query helpers (AddRange, Remove, ForEach, Find,
 * FindAll, ToArray and the rest) pass this instance to CollectionUtility. AddNew gets its new item
 * from Generator.CreateInstance.
 */
namespace Zenvatec
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class EntityCollection<T> : BindingList<T>, IEntityCollection<T>, IEntityCollection, IEntityExtendedCollection<T>, IEntityExtendedCollection, ISearchable<T, EntityCollection<T>>, ISearchable
    {
        /// <summary>
        /// Backing delegates for the six events. Each stays null until a handler subscribes, so
        /// every raise site below checks for null before invoking.
        /// </summary>
        private System.EventHandler<ItemAddedEventArgs> itemAdded;
        private System.EventHandler<ItemAddingEventArgs> itemAdding;
        private System.EventHandler<ItemRemovedEventArgs> itemRemoved;
        private System.EventHandler<ItemRemovingEventArgs> itemRemoving;
        private System.EventHandler<ItemsClearedEventArgs> itemsCleared;
        private System.EventHandler<ItemsClearingEventArgs> itemsClearing;

        public EntityCollection()
        {
        }

        /// <summary>
        /// The base constructor wraps the given list rather than copying it, so changes made
        /// directly to that list bypass the events raised here.
        /// </summary>
        public EntityCollection(IList<T> list) : base(list)
        {
        }

        public event System.EventHandler<ItemAddedEventArgs> ItemAdded
        {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // cannot overwrite each other's Combine or Remove result; all six events use this
            // pattern.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.itemAdded = (System.EventHandler<ItemAddedEventArgs>) Delegate.Combine(this.itemAdded, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.itemAdded = (System.EventHandler<ItemAddedEventArgs>) Delegate.Remove(this.itemAdded, value);
            }
        }

        public event System.EventHandler<ItemAddingEventArgs> ItemAdding
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.itemAdding = (System.EventHandler<ItemAddingEventArgs>)Delegate.Combine(this.itemAdding, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.itemAdding = (System.EventHandler<ItemAddingEventArgs>)Delegate.Remove(this.itemAdding, value);
            }
        }

        public event System.EventHandler<ItemRemovedEventArgs> ItemRemoved
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.itemRemoved = (System.EventHandler<ItemRemovedEventArgs>)Delegate.Combine(this.itemRemoved, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.itemRemoved = (System.EventHandler<ItemRemovedEventArgs>)Delegate.Remove(this.itemRemoved, value);
            }
        }

        public event System.EventHandler<ItemRemovingEventArgs> ItemRemoving
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.itemRemoving = (System.EventHandler<ItemRemovingEventArgs>)Delegate.Combine(this.itemRemoving, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.itemRemoving = (System.EventHandler<ItemRemovingEventArgs>)Delegate.Remove(this.itemRemoving, value);
            }
        }

        public event System.EventHandler<ItemsClearedEventArgs> ItemsCleared
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.itemsCleared = (System.EventHandler<ItemsClearedEventArgs>)Delegate.Combine(this.itemsCleared, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.itemsCleared = (System.EventHandler<ItemsClearedEventArgs>)Delegate.Remove(this.itemsCleared, value);
            }
        }

        public event System.EventHandler<ItemsClearingEventArgs> ItemsClearing
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.itemsClearing = (System.EventHandler<ItemsClearingEventArgs>)Delegate.Combine(this.itemsClearing, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.itemsClearing = (System.EventHandler<ItemsClearingEventArgs>)Delegate.Remove(this.itemsClearing, value);
            }
        }

        public void AddRange(EntityList<T> items)
        {
            // The cast is needed: without it overload resolution picks this same EntityList<T>
            // overload again and the call recurses.
            this.AddRange((IEnumerable<T>)items);
        }

        public void AddRange(IEnumerable<T> items)
        {
            CollectionUtility.AddRange(this, items);
        }

        public void AddRange(T[] items)
        {
            CollectionUtility.AddRange(this, items);
        }

        public Type GetItemType()
        {
            return typeof(T);
        }

        public void Remove(Predicate<T> match)
        {
            CollectionUtility.Remove(this, match);
        }

        public bool IsEmpty
        {
            get
            {
                return CollectionUtility.IsNullOrEmpty(this);
            }
        }

        public void ForEach(Action<T> action)
        {
            CollectionUtility.ForEach(this, action);
        }

        public void ForEach(Action<T> action, Predicate<T> match)
        {
            CollectionUtility.ForEach(this, action, match);
        }

        public T[] ToArray()
        {
            return CollectionUtility.ToArray(this);
        }

        public bool TrueForAll(Predicate<T> match)
        {
            return CollectionUtility.TrueForAll(this, match);
        }

        public T Find(Predicate<T> match)
        {
            return CollectionUtility.Find(this, match);
        }

        public EntityCollection<T> FindAll(Predicate<T> match)
        {
            // The second type argument selects EntityCollection<T> as the result type, so FindAll
            // returns this collection type rather than a plain list.
            return CollectionUtility.FindAll<T, EntityCollection<T>>(this, match);
        }

        public static bool IsNullOrEmpty(ICollection<T> list)
        {
            return CollectionUtility.IsNullOrEmpty(list);
        }

        public override string ToString()
        {
            return CollectionUtility.ToString(this);
        }

        /// <summary>
        /// Reached through Clear. Handlers see the current count and can set Cancel to keep every
        /// item; after a cancel no ItemsCleared event follows.
        /// </summary>
        protected override void ClearItems()
        {
            var eventArgs = new ItemsClearingEventArgs(this, this.Count);
            if (this.itemsClearing != null)
            {
                this.itemsClearing(this, eventArgs);
            }
            if (!eventArgs.Cancel)
            {
                // Count is read before clearing because it is zero afterwards; clearing 5 items
                // reports 5 in ItemsClearedEventArgs.
                var itemsCount = this.Count;
                base.ClearItems();
                if (this.itemsCleared != null)
                {
                    this.itemsCleared(this, new ItemsClearedEventArgs(this, itemsCount));
                }
            }
        }

        /// <summary>
        /// Reached by Add and Insert. If ItemAdding is cancelled, the item is dropped with no
        /// exception: Count is unchanged, and neither ItemAdded nor BindingList's ListChanged is
        /// raised. Callers therefore cannot assume Add grew the list.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            var eventArgs = new ItemAddingEventArgs(this, item);
            if (this.itemAdding != null)
            {
                this.itemAdding(this, eventArgs);
            }
            if (!eventArgs.Cancel)
            {
                base.InsertItem(index, item);
                if (this.itemAdded != null)
                {
                    // The index reported is the insertion position, e.g. 3 for Insert(3, x) or the
                    // old Count for Add.
                    this.itemAdded(this, new ItemAddedEventArgs(this, index, item));
                }
            }
        }

        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            // NewObject is filled before base.OnAddingNew raises AddingNew, so AddingNew
            // subscribers see this instance and may still replace it. BindingList then adds
            // whatever NewObject holds, which passes through InsertItem and can itself be
            // cancelled.
            e.NewObject = Generator.CreateInstance<T>(this);
            base.OnAddingNew(e);
        }

        protected override void RemoveItem(int index)
        {
            // The item is read before removal because afterwards the index holds the next element.
            // Removed handlers get the item but not its index.
            T item = this.Items[index];
            var eventArgs = new ItemRemovingEventArgs(this, index, item);
            if (this.itemRemoving != null)
            {
                this.itemRemoving(this, eventArgs);
            }
            if (!eventArgs.Cancel)
            {
                base.RemoveItem(index);
                if (this.itemRemoved != null)
                {
                    this.itemRemoved(this, new ItemRemovedEventArgs(this, item));
                }
            }
        }

        protected override void SetItem(int index, T item)
        {
            T originalItem = this.Items[index];
            var removingEventArgs = new ItemRemovingEventArgs(this, index, originalItem);
            if (this.itemRemoving != null)
            {
                this.itemRemoving(this, removingEventArgs);
            }
            // Both pre-events fire before either Cancel is checked, so a removing handler that
            // cancels does not stop the ItemAdding handlers from running. The slot is replaced
            // only when neither cancels.
            var addingEventArgs = new ItemAddingEventArgs(this, item);
            if (this.itemAdding != null)
            {
                this.itemAdding(this, addingEventArgs);
            }
            if (!removingEventArgs.Cancel && !addingEventArgs.Cancel)
            {
                // There is one replacement, but subscribers see ItemRemoved and then ItemAdded, as
                // if an item were removed and another inserted at the same index.
                base.SetItem(index, item);
                if (this.itemRemoved != null)
                {
                    this.itemRemoved(this, new ItemRemovedEventArgs(this, originalItem));
                }
                if (this.itemAdded != null)
                {
                    this.itemAdded(this, new ItemAddedEventArgs(this, index, item));
                }
            }
        }
    }

}
