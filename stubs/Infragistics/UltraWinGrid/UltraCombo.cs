// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinGrid.UltraCombo): a
// ComboBox over a list, whose items show the DisplayMember of the list's items and stand for their
// ValueMember; the grid uses it as a value list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraCombo : ComboBox
    {
        private object dataSource;
        private string displayMember;
        private bool limitToList;
        private IList list;
        private string valueMember;

        public UltraCombo()
        {
            DisplayLayout = new UltraGridLayout(null);
        }

        /// <summary>
        /// Raised when a data source is set, with a layout of one column per item property.
        /// </summary>
        public event InitializeLayoutEventHandler InitializeLayout;

        public new object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                list = value == null ? null : ListBindingHelper.GetList(value) as IList;
                UltraGridBand band = DisplayLayout.Bands[0];
                band.Columns.Clear();
                if (list != null)
                {
                    foreach (PropertyDescriptor property in UltraGrid.GetItemProperties(list))
                    {
                        band.Columns.Add(new UltraGridColumn(band.Columns, property.Name, property.DisplayName, property));
                    }
                }
                InitializeLayout?.Invoke(this, new InitializeLayoutEventArgs(DisplayLayout));
                FillItems();
            }
        }

        public UltraGridLayout DisplayLayout { get; private set; }

        public new string DisplayMember
        {
            get { return displayMember; }
            set { displayMember = value; FillItems(); }
        }

        /// <summary>
        /// Only the list's texts may be chosen.
        /// </summary>
        public bool LimitToList
        {
            get { return limitToList; }
            set
            {
                limitToList = value;
                DropDownStyle = value ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            }
        }

        public new string ValueMember
        {
            get { return valueMember; }
            set { valueMember = value; FillItems(); }
        }

        /// <summary>
        /// The text of the item whose value this is, or the value's own text when no item has it.
        /// </summary>
        internal string GetDisplayText(object value)
        {
            object item = ListItems().FirstOrDefault(i => Equals(GetMember(i, valueMember), value));
            return Convert.ToString(item == null ? value : GetMember(item, displayMember));
        }

        internal bool TryGetValue(string text, out object value)
        {
            object item = ListItems().FirstOrDefault(i => Convert.ToString(GetMember(i, displayMember)) == text);
            value = item == null ? null : GetMember(item, valueMember);
            return item != null;
        }

        private static object GetMember(object item, string member)
        {
            PropertyDescriptor property = string.IsNullOrEmpty(member) ? null : TypeDescriptor.GetProperties(item)[member];
            return property == null ? item : property.GetValue(item);
        }

        private void FillItems()
        {
            base.Items.Clear();
            foreach (object item in ListItems())
            {
                base.Items.Add(Convert.ToString(GetMember(item, displayMember)));
            }
        }

        private IEnumerable<object> ListItems()
        {
            return list == null ? Enumerable.Empty<object>() : list.Cast<object>();
        }
    }
}
