// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinEditors.UltraComboEditor
// and the value list items of Infragistics.Win): a ComboBox whose items are ValueListItems, showing
// their DisplayText and standing for their DataValue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

namespace Infragistics.Win
{
    public class ValueListItem
    {
        public ValueListItem(object dataValue, string displayText)
        {
            DataValue = dataValue;
            DisplayText = displayText;
        }

        public object DataValue { get; set; }

        public string DisplayText { get; set; }

        public override string ToString()
        {
            return DisplayText ?? string.Empty;
        }
    }

    /// <summary>
    /// The combo's items, in the order of its SortStyle: an item added to a sorted list goes to its
    /// place.
    /// </summary>
    public class ValueListItemsCollection : IEnumerable<ValueListItem>
    {
        private readonly UltraComboEditor owner;
        private readonly ComboBox.ObjectCollection items;

        internal ValueListItemsCollection(UltraComboEditor owner, ComboBox.ObjectCollection items)
        {
            this.owner = owner;
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public ValueListItem this[int index]
        {
            get { return (ValueListItem)items[index]; }
        }

        /// <summary>
        /// An item whose text is the value's own.
        /// </summary>
        public ValueListItem Add(object dataValue)
        {
            return Add(dataValue, Convert.ToString(dataValue));
        }

        public ValueListItem Add(object dataValue, string displayText)
        {
            var item = new ValueListItem(dataValue, displayText);
            int index = items.Count;
            while (index > 0 && Compare(item, this[index - 1]) < 0)
            {
                index--;
            }
            items.Insert(index, item);
            return item;
        }

        public void Clear()
        {
            owner.SelectedIndex = -1;
            items.Clear();
        }

        public IEnumerator<ValueListItem> GetEnumerator()
        {
            return items.Cast<ValueListItem>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal int IndexOfValue(object dataValue)
        {
            for (int index = 0; index < Count; index++)
            {
                if (Equals(this[index].DataValue, dataValue))
                {
                    return index;
                }
            }
            return -1;
        }

        internal void Sort()
        {
            ValueListItem[] sorted = this.OrderBy(i => i, Comparer<ValueListItem>.Create(Compare)).ToArray();
            items.Clear();
            items.AddRange(sorted);
        }

        private int Compare(ValueListItem x, ValueListItem y)
        {
            switch (owner.SortStyle)
            {
                case ValueListSortStyle.Ascending:
                    return string.Compare(x.DisplayText, y.DisplayText, StringComparison.CurrentCultureIgnoreCase);
                case ValueListSortStyle.Descending:
                    return -string.Compare(x.DisplayText, y.DisplayText, StringComparison.CurrentCultureIgnoreCase);
                case ValueListSortStyle.DescendingByValue:
                    return -Comparer.Default.Compare(x.DataValue, y.DataValue);
                default:
                    return 0;
            }
        }
    }
}

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraComboEditor : ComboBox, ISupportInitialize
    {
        private object dataSource;
        private object lastValue;
        private object lockedItem;
        private bool quiet;
        private bool readOnly;
        private ValueListSortStyle sortStyle;

        public UltraComboEditor()
        {
            Items = new ValueListItemsCollection(this, base.Items);
        }

        /// <summary>
        /// A list whose elements become the items, each shown by its own text.
        /// </summary>
        public new object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                Items.Clear();
                if (value != null)
                {
                    foreach (object item in ListBindingHelper.GetList(value) as IEnumerable ?? new object[0])
                    {
                        Items.Add(item);
                    }
                }
            }
        }

        public new DropDownStyle DropDownStyle
        {
            get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? DropDownStyle.DropDownList : DropDownStyle.DropDown; }
            set { base.DropDownStyle = value == DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        public new ValueListItemsCollection Items { get; private set; }

        /// <summary>
        /// Only the list's texts may be entered: typed text that matches no item is cleared when the
        /// editor is validated.
        /// </summary>
        public bool LimitToList { get; set; }

        /// <summary>
        /// Kept only: a ComboBox shows no text for an empty value.
        /// </summary>
        public string NullText { get; set; }

        /// <summary>
        /// The user cannot change the selection (a change is undone) nor type; code still can.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                lockedItem = base.SelectedItem;
            }
        }

        public new int SelectedIndex
        {
            get { return base.SelectedIndex; }
            set
            {
                lockedItem = value < 0 ? null : base.Items[value];
                base.SelectedIndex = value;
            }
        }

        public new ValueListItem SelectedItem
        {
            get { return base.SelectedItem as ValueListItem; }
            set { SelectedIndex = value == null ? -1 : base.Items.IndexOf(value); }
        }

        /// <summary>
        /// The order of the items; setting it sorts them, keeping the selected one.
        /// </summary>
        public ValueListSortStyle SortStyle
        {
            get { return sortStyle; }
            set
            {
                sortStyle = value;
                ValueListItem selected = SelectedItem;
                quiet = true;
                try
                {
                    Items.Sort();
                    SelectedItem = selected;
                }
                finally
                {
                    quiet = false;
                }
                CheckValue();
            }
        }

        /// <summary>
        /// The DataValue of the selected item (or of the item whose text was typed); typed text that
        /// matches no item when not LimitToList; else null. Setting it selects the item that has it.
        /// </summary>
        public object Value
        {
            get
            {
                ValueListItem item = SelectedItem ?? Items.FirstOrDefault(i => string.Equals(i.DisplayText, Text, StringComparison.CurrentCultureIgnoreCase));
                if (item != null)
                {
                    return item.DataValue;
                }
                return LimitToList || Text.Length == 0 ? null : Text;
            }
            set
            {
                int index = Items.IndexOfValue(value);
                SelectedIndex = index;
                if (index < 0 && base.DropDownStyle == ComboBoxStyle.DropDown)
                {
                    Text = Convert.ToString(value);
                }
            }
        }

        public event EventHandler ValueChanged;

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = readOnly;
            base.OnKeyPress(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (readOnly && !quiet && base.SelectedItem != lockedItem)
            {
                base.SelectedIndex = lockedItem == null ? -1 : base.Items.IndexOf(lockedItem);
                return;
            }
            base.OnSelectedIndexChanged(e);
            CheckValue();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            CheckValue();
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            if (LimitToList && base.DropDownStyle == ComboBoxStyle.DropDown && Text.Length > 0)
            {
                SelectedIndex = FindStringExact(Text);
                if (SelectedIndex < 0)
                {
                    Text = string.Empty;
                }
            }
            base.OnValidating(e);
        }

        /// <summary>
        /// Raises ValueChanged when the Value differs from the one last seen.
        /// </summary>
        private void CheckValue()
        {
            object value = Value;
            if (!quiet && !Equals(value, lastValue))
            {
                lastValue = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
