/*
 * Lets a bound DataGridView sort the list: ApplySortCore reorders the inner list in place and
 * records the column and direction that the Core properties report back to the grid.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Zenvatec
{
    /// <summary>
    /// A binding list that a DataGridView sorts by a column header click.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool isSorted;
        private PropertyDescriptor sortProperty;
        private ListSortDirection sortDirection;

        /// <summary>
        /// Each item goes through Add, so each one raises its own ListChanged event.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items) Add(item);
        }

        protected override bool SupportsSortingCore { get { return true; } }

        protected override bool IsSortedCore { get { return isSorted; } }

        protected override PropertyDescriptor SortPropertyCore { get { return sortProperty; } }

        protected override ListSortDirection SortDirectionCore { get { return sortDirection; } }

        protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            // OrderBy is a stable sort, so rows with equal values keep their relative order.
            List<T> items = Items.ToList();
            items = direction == ListSortDirection.Ascending
                ? items.OrderBy(item => property.GetValue(item)).ToList()
                : items.OrderByDescending(item => property.GetValue(item)).ToList();
            // Writing to Items directly raises no per-item events; the one Reset below makes the
            // grid redraw every row.
            Items.Clear();
            foreach (T item in items) Items.Add(item);
            sortProperty = property;
            sortDirection = direction;
            isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// Only clears the sort state; the items keep their sorted order.
        /// </summary>
        protected override void RemoveSortCore()
        {
            isSorted = false;
            sortProperty = null;
        }
    }
}
