// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinDataSource): a data source
// that holds rows of cell values under one band of typed columns. A grid bound to it shows the band's
// columns and the rows, writes edited cells to the rows, adds rows through its add row and removes
// deleted ones; the data source raises its row events for these.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Infragistics.Win.UltraWinDataSource
{
    public delegate void RowAddedEventHandler(object sender, RowAddedEventArgs e);

    public delegate void RowDeletedEventHandler(object sender, RowDeletedEventArgs e);

    public delegate void RowEndEditEventHandler(object sender, RowEndEditEventArgs e);

    public delegate void RowCancelEditEventHandler(object sender, RowCancelEditEventArgs e);

    public class RowAddedEventArgs : EventArgs
    {
        public RowAddedEventArgs(UltraDataRow row) { Row = row; }

        public UltraDataRow Row { get; private set; }
    }

    public class RowDeletedEventArgs : EventArgs
    {
        public RowDeletedEventArgs(UltraDataRow row) { Row = row; }

        public UltraDataRow Row { get; private set; }
    }

    public class RowEndEditEventArgs : EventArgs
    {
        public RowEndEditEventArgs(UltraDataRow row) { Row = row; }

        public UltraDataRow Row { get; private set; }
    }

    public class RowCancelEditEventArgs : EventArgs
    {
    }

    /// <summary>
    /// As a grid's DataSource it gives its Rows, whose items are the UltraDataRows (a grid row's
    /// ListObject) and whose properties are the band's columns.
    /// </summary>
    public class UltraDataSource : Component, IListSource, ISupportInitialize
    {
        public UltraDataSource()
        {
            Band = new UltraDataBand();
            Rows = new UltraDataRowsCollection(this);
        }

        /// <summary>
        /// Raised for a row added through Rows.Add(true, values) or a grid's add row.
        /// </summary>
        public event RowAddedEventHandler RowAdded;

        /// <summary>
        /// Raised for a row that a grid deleted.
        /// </summary>
        public event RowDeletedEventHandler RowDeleted;

        /// <summary>
        /// Raised when a grid has updated an edited row.
        /// </summary>
        public event RowEndEditEventHandler RowEndEdit;

        /// <summary>
        /// Raised when a grid has cancelled a row's edits (Escape): its values are put back.
        /// </summary>
        public event RowCancelEditEventHandler RowCancelEdit;

        public UltraDataBand Band { get; private set; }

        public UltraDataRowsCollection Rows { get; private set; }

        bool IListSource.ContainsListCollection
        {
            get { return false; }
        }

        IList IListSource.GetList()
        {
            return Rows;
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        internal void OnRowAdded(UltraDataRow row)
        {
            RowAdded?.Invoke(this, new RowAddedEventArgs(row));
        }

        internal void OnRowDeleted(UltraDataRow row)
        {
            RowDeleted?.Invoke(this, new RowDeletedEventArgs(row));
        }

        internal void OnRowEndEdit(UltraDataRow row)
        {
            RowEndEdit?.Invoke(this, new RowEndEditEventArgs(row));
        }

        internal void OnRowCancelEdit()
        {
            RowCancelEdit?.Invoke(this, new RowCancelEditEventArgs());
        }
    }

    /// <summary>
    /// The columns of the rows; AllowDelete and ReadOnly are kept only.
    /// </summary>
    public class UltraDataBand
    {
        internal UltraDataBand()
        {
            Columns = new UltraDataColumnsCollection();
        }

        public DefaultableBoolean AllowDelete { get; set; }

        public UltraDataColumnsCollection Columns { get; private set; }

        public DefaultableBoolean ReadOnly { get; set; }
    }

    public class UltraDataColumn
    {
        internal UltraDataColumn(string key, Type dataType)
        {
            Key = key;
            DataType = dataType;
        }

        internal Type DataType { get; private set; }

        internal string Key { get; private set; }
    }

    public class UltraDataColumnsCollection
    {
        private readonly List<UltraDataColumn> columns = new List<UltraDataColumn>();

        internal int Count
        {
            get { return columns.Count; }
        }

        internal UltraDataColumn this[int index]
        {
            get { return columns[index]; }
        }

        public UltraDataColumn Add(string key, Type dataType)
        {
            var column = new UltraDataColumn(key, dataType);
            columns.Add(column);
            return column;
        }

        internal IEnumerable<UltraDataColumn> All
        {
            get { return columns; }
        }

        internal int IndexOf(string key)
        {
            int index = columns.FindIndex(c => c.Key == key);
            if (index < 0)
            {
                throw new ArgumentException("Key not found: " + key, "key");
            }
            return index;
        }
    }

    /// <summary>
    /// One row: a value per column of the band, DBNull.Value where none was given.
    /// </summary>
    public class UltraDataRow : IEditableObject
    {
        private readonly UltraDataSource source;
        private object[] values = new object[0];
        private object[] original;

        internal UltraDataRow(UltraDataSource source, object[] cellValues)
        {
            this.source = source;
            if (cellValues != null)
            {
                if (cellValues.Length > source.Band.Columns.Count)
                {
                    throw new ArgumentException("More cell values than columns.", "cellValues");
                }
                for (int i = 0; i < cellValues.Length; i++)
                {
                    this[i] = cellValues[i];
                }
            }
        }

        public object Tag { get; set; }

        public object this[int columnIndex]
        {
            get { return columnIndex < values.Length && values[columnIndex] != null ? values[columnIndex] : DBNull.Value; }
            set
            {
                if (values.Length < source.Band.Columns.Count)
                {
                    Array.Resize(ref values, source.Band.Columns.Count);
                }
                values[columnIndex] = ToDataType(value, source.Band.Columns[columnIndex].DataType);
            }
        }

        public object this[string columnKey]
        {
            get { return this[source.Band.Columns.IndexOf(columnKey)]; }
            set { this[source.Band.Columns.IndexOf(columnKey)] = value; }
        }

        public object GetCellValue(string columnKey)
        {
            return this[columnKey];
        }

        void IEditableObject.BeginEdit()
        {
            if (original == null)
            {
                original = (object[])values.Clone();
            }
        }

        void IEditableObject.EndEdit()
        {
            original = null;
            source.OnRowEndEdit(this);
        }

        void IEditableObject.CancelEdit()
        {
            if (original != null)
            {
                values = original;
                original = null;
            }
            source.OnRowCancelEdit();
        }

        private static object ToDataType(object value, Type type)
        {
            if (value == null || value == DBNull.Value)
            {
                return DBNull.Value;
            }
            if (type == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return Convert.ChangeType(value, type, System.Globalization.CultureInfo.CurrentCulture);
            }
            return TypeDescriptor.GetConverter(type).ConvertFrom(value);
        }
    }

    /// <summary>
    /// The rows, bindable: a grid reads the columns as the rows' properties, adds rows through
    /// AddNew and removes the rows that it deletes.
    /// </summary>
    public class UltraDataRowsCollection : IBindingList, ITypedList
    {
        private readonly List<UltraDataRow> rows = new List<UltraDataRow>();
        private readonly UltraDataSource source;

        internal UltraDataRowsCollection(UltraDataSource source)
        {
            this.source = source;
        }

        public event ListChangedEventHandler ListChanged;

        public int Count
        {
            get { return rows.Count; }
        }

        /// <summary>
        /// Adds a row of empty cells.
        /// </summary>
        public UltraDataRow Add()
        {
            return Add(false, null);
        }

        /// <summary>
        /// Adds a row whose first cells take the values (converted to the columns' types).
        /// </summary>
        public UltraDataRow Add(object[] cellValues)
        {
            return Add(false, cellValues);
        }

        /// <summary>
        /// As Add(cellValues); raiseAddEvents raises the data source's RowAdded.
        /// </summary>
        public UltraDataRow Add(bool raiseAddEvents, object[] cellValues)
        {
            var row = new UltraDataRow(source, cellValues);
            rows.Add(row);
            if (raiseAddEvents)
            {
                source.OnRowAdded(row);
            }
            OnListChanged(ListChangedType.ItemAdded, rows.Count - 1);
            return row;
        }

        public void Clear()
        {
            rows.Clear();
            OnListChanged(ListChangedType.Reset, -1);
        }

        public IEnumerator GetEnumerator()
        {
            return rows.ToList().GetEnumerator();
        }

        /// <summary>
        /// Removes the row (as a grid deletes it) and raises the data source's RowDeleted.
        /// </summary>
        internal void Remove(UltraDataRow row)
        {
            int index = rows.IndexOf(row);
            if (index >= 0)
            {
                rows.RemoveAt(index);
                source.OnRowDeleted(row);
                OnListChanged(ListChangedType.ItemDeleted, index);
            }
        }

        private void OnListChanged(ListChangedType type, int index)
        {
            ListChanged?.Invoke(this, new ListChangedEventArgs(type, index));
        }

        // The binding interfaces, for the grid.

        bool IBindingList.AllowEdit { get { return true; } }

        bool IBindingList.AllowNew { get { return true; } }

        bool IBindingList.AllowRemove { get { return true; } }

        bool IBindingList.IsSorted { get { return false; } }

        ListSortDirection IBindingList.SortDirection { get { return ListSortDirection.Ascending; } }

        PropertyDescriptor IBindingList.SortProperty { get { return null; } }

        bool IBindingList.SupportsChangeNotification { get { return true; } }

        bool IBindingList.SupportsSearching { get { return false; } }

        bool IBindingList.SupportsSorting { get { return false; } }

        bool IList.IsFixedSize { get { return false; } }

        bool IList.IsReadOnly { get { return false; } }

        bool ICollection.IsSynchronized { get { return false; } }

        object ICollection.SyncRoot { get { return rows; } }

        object IList.this[int index]
        {
            get { return rows[index]; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// A grid's add row: a new row of empty cells, with RowAdded.
        /// </summary>
        object IBindingList.AddNew()
        {
            return Add(true, null);
        }

        void IBindingList.AddIndex(PropertyDescriptor property) { }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) { throw new NotSupportedException(); }

        int IBindingList.Find(PropertyDescriptor property, object key) { throw new NotSupportedException(); }

        void IBindingList.RemoveIndex(PropertyDescriptor property) { }

        void IBindingList.RemoveSort() { }

        int IList.Add(object value) { throw new NotSupportedException(); }

        bool IList.Contains(object value) { return rows.Contains(value as UltraDataRow); }

        int IList.IndexOf(object value) { return rows.IndexOf(value as UltraDataRow); }

        void IList.Insert(int index, object value) { throw new NotSupportedException(); }

        void IList.Remove(object value) { Remove(value as UltraDataRow); }

        void IList.RemoveAt(int index) { Remove(rows[index]); }

        void ICollection.CopyTo(Array array, int index) { ((ICollection)rows).CopyTo(array, index); }

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return new PropertyDescriptorCollection(source.Band.Columns.All.Select(c => (PropertyDescriptor)new CellPropertyDescriptor(c)).ToArray());
        }

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            return "Band 0";
        }

        /// <summary>
        /// A column as a property of the rows.
        /// </summary>
        private class CellPropertyDescriptor : PropertyDescriptor
        {
            private readonly UltraDataColumn column;

            internal CellPropertyDescriptor(UltraDataColumn column)
                : base(column.Key, null)
            {
                this.column = column;
            }

            public override Type ComponentType { get { return typeof(UltraDataRow); } }

            public override bool IsReadOnly { get { return false; } }

            public override Type PropertyType { get { return column.DataType ?? typeof(object); } }

            public override bool CanResetValue(object component) { return false; }

            public override object GetValue(object component) { return ((UltraDataRow)component)[column.Key]; }

            public override void ResetValue(object component) { }

            public override void SetValue(object component, object value) { ((UltraDataRow)component)[column.Key] = value; }

            public override bool ShouldSerializeValue(object component) { return false; }
        }
    }
}
