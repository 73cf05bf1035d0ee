// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinGrid): the band's column
// filters. A row whose cells fail a column's conditions is filtered out (hidden); the grid raises
// AfterRowFilterChanged when the filters change. The grid offers no filter row or filter drop-downs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Infragistics.Win.UltraWinGrid
{
    public class ColumnFiltersCollection
    {
        private readonly UltraGridBand band;
        private readonly Dictionary<string, ColumnFilter> filters = new Dictionary<string, ColumnFilter>();

        internal ColumnFiltersCollection(UltraGridBand band)
        {
            this.band = band;
        }

        public ColumnFilter this[string key]
        {
            get
            {
                ColumnFilter filter;
                if (!filters.TryGetValue(key, out filter))
                {
                    filter = new ColumnFilter(this, band.Columns[key]);
                    filters.Add(key, filter);
                }
                return filter;
            }
        }

        public void ClearAllFilters()
        {
            filters.Clear();
            Changed(null);
        }

        internal bool Matches(UltraGridRow row)
        {
            return filters.Values.All(f => f.Matches(row));
        }

        internal void Changed(UltraGridColumn column)
        {
            if (band.Layout != null && band.Layout.Grid != null)
            {
                band.Layout.Grid.ApplyFilters(column);
            }
        }
    }

    public class ColumnFilter
    {
        private readonly UltraGridColumn column;

        internal ColumnFilter(ColumnFiltersCollection filters, UltraGridColumn column)
        {
            this.column = column;
            FilterConditions = new FilterConditionsCollection(filters, column);
        }

        /// <summary>
        /// The conditions, all of which a row's cell must meet.
        /// </summary>
        public FilterConditionsCollection FilterConditions { get; private set; }

        internal bool Matches(UltraGridRow row)
        {
            object value = row.Cells[column.Key].Value;
            return FilterConditions.Matches(value);
        }
    }

    public class FilterConditionsCollection
    {
        private readonly List<FilterCondition> conditions = new List<FilterCondition>();
        private readonly UltraGridColumn column;
        private readonly ColumnFiltersCollection filters;

        internal FilterConditionsCollection(ColumnFiltersCollection filters, UltraGridColumn column)
        {
            this.filters = filters;
            this.column = column;
        }

        public FilterCondition Add(FilterComparisionOperator comparisionOperator, object compareValue)
        {
            var condition = new FilterCondition(comparisionOperator, compareValue);
            conditions.Add(condition);
            filters.Changed(column);
            return condition;
        }

        internal bool Matches(object value)
        {
            return conditions.All(c => c.Matches(value));
        }
    }

    public class FilterCondition
    {
        private readonly FilterComparisionOperator comparisionOperator;
        private readonly object compareValue;

        internal FilterCondition(FilterComparisionOperator comparisionOperator, object compareValue)
        {
            this.comparisionOperator = comparisionOperator;
            this.compareValue = compareValue;
        }

        /// <summary>
        /// Equals (the only operator) compares the texts of the values, ignoring case; a null or
        /// DBNull value is empty.
        /// </summary>
        internal bool Matches(object value)
        {
            return comparisionOperator == FilterComparisionOperator.Equals
                && string.Equals(Convert.ToString(value is DBNull ? null : value), Convert.ToString(compareValue), StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
