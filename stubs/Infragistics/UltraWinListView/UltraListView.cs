// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinListView): the list view
// over a ListView in List view, its items over ListViewItems named by their Key, with check boxes
// when ViewSettingsList.CheckBoxStyle asks for them.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinListView
{
    public enum UltraListViewStyle { List }

    public enum CheckBoxStyle { None, CheckBox }

    public class UltraListViewItem : ListViewItem
    {
        public UltraListViewItem(string key, string text) : base(text)
        {
            Name = key;
        }

        public string Key
        {
            get { return Name; }
            set { Name = value; }
        }

        /// <summary>
        /// Checked or Unchecked (an Indeterminate state checks the item).
        /// </summary>
        public CheckState CheckState
        {
            get { return Checked ? CheckState.Checked : CheckState.Unchecked; }
            set { Checked = value != CheckState.Unchecked; }
        }
    }

    public class UltraListViewItemsCollection : IEnumerable<UltraListViewItem>
    {
        private readonly ListView.ListViewItemCollection items;

        internal UltraListViewItemsCollection(ListView.ListViewItemCollection items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public UltraListViewItem this[int index]
        {
            get { return (UltraListViewItem)items[index]; }
        }

        public UltraListViewItem Add(string key, string text)
        {
            var item = new UltraListViewItem(key, text);
            items.Add(item);
            return item;
        }

        public void Clear()
        {
            items.Clear();
        }

        public IEnumerator<UltraListViewItem> GetEnumerator()
        {
            return items.Cast<UltraListViewItem>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The settings of the List view: CheckBoxStyle CheckBox gives each item a check box.
    /// </summary>
    public class UltraListViewListSettings
    {
        private readonly ListView owner;

        internal UltraListViewListSettings(ListView owner)
        {
            this.owner = owner;
        }

        public CheckBoxStyle CheckBoxStyle
        {
            get { return owner.CheckBoxes ? CheckBoxStyle.CheckBox : CheckBoxStyle.None; }
            set { owner.CheckBoxes = value == CheckBoxStyle.CheckBox; }
        }
    }

    public class UltraListView : ListView, ISupportInitialize
    {
        public UltraListView()
        {
            Items = new UltraListViewItemsCollection(base.Items);
            ViewSettingsList = new UltraListViewListSettings(this);
            View = UltraListViewStyle.List;
        }

        /// <summary>
        /// The checked items, in list order.
        /// </summary>
        public new ReadOnlyCollection<UltraListViewItem> CheckedItems
        {
            get { return Items.Where(i => i.Checked).ToList().AsReadOnly(); }
        }

        public new UltraListViewItemsCollection Items { get; private set; }

        /// <summary>
        /// Only the List view (the ListView's List) is had.
        /// </summary>
        public new UltraListViewStyle View
        {
            get { return UltraListViewStyle.List; }
            set { base.View = System.Windows.Forms.View.List; }
        }

        public UltraListViewListSettings ViewSettingsList { get; private set; }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
