// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinTabControl): a tab control
// whose tabs, added by key and text, each hold a page control, over a TabControl.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
    public delegate void SelectedTabChangingEventHandler(object sender, SelectedTabChangingEventArgs e);

    public class SelectedTabChangingEventArgs : CancelEventArgs
    {
        public SelectedTabChangingEventArgs(UltraTab tab) { Tab = tab; }

        /// <summary>
        /// The tab that is about to be selected.
        /// </summary>
        public UltraTab Tab { get; private set; }
    }

    /// <summary>
    /// The controls of one tab.
    /// </summary>
    public class UltraTabPageControl : Panel
    {
    }

    /// <summary>
    /// Controls that every tab shows.
    /// </summary>
    public class UltraTabSharedControlsPage : UltraTabPageControl
    {
    }

    public class UltraTab
    {
        internal UltraTab(string key, string text)
        {
            Key = key;
            TabPage = new UltraTabPageControl { Dock = DockStyle.Fill };
            Page = new TabPage(text) { Name = key };
            Page.Controls.Add(TabPage);
        }

        public string Key { get; private set; }

        public UltraTabPageControl TabPage { get; private set; }

        public string Text
        {
            get { return Page.Text; }
        }

        internal TabPage Page { get; private set; }
    }

    public class UltraTabsCollection : IEnumerable<UltraTab>
    {
        private readonly List<UltraTab> tabs = new List<UltraTab>();
        private readonly UltraTabControl owner;

        internal UltraTabsCollection(UltraTabControl owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return tabs.Count; }
        }

        public UltraTab this[string key]
        {
            get { return tabs.First(t => t.Key == key); }
        }

        public UltraTab this[int index]
        {
            get { return tabs[index]; }
        }

        public UltraTab Add(string key, string text)
        {
            var tab = new UltraTab(key, text);
            tabs.Add(tab);
            owner.TabControl.TabPages.Add(tab.Page);
            return tab;
        }

        public IEnumerator<UltraTab> GetEnumerator()
        {
            return tabs.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal UltraTab Find(TabPage page)
        {
            return tabs.FirstOrDefault(t => t.Page == page);
        }
    }

    public class UltraTabControl : UserControl, ISupportInitialize
    {
        private UltraTabSharedControlsPage sharedControlsPage;

        public UltraTabControl()
        {
            TabControl = new TabControl { Dock = DockStyle.Fill };
            TabControl.Selecting += TabControl_Selecting;
            Controls.Add(TabControl);
            Tabs = new UltraTabsCollection(this);
        }

        public event SelectedTabChangingEventHandler SelectedTabChanging;

        public UltraTab ActiveTab
        {
            get { return Tabs.Find(TabControl.SelectedTab); }
            set { TabControl.SelectedTab = value.Page; }
        }

        /// <summary>
        /// Its controls are shown below the tabs, whichever is selected; it takes no room while it
        /// has none.
        /// </summary>
        public UltraTabSharedControlsPage SharedControlsPage
        {
            get { return sharedControlsPage; }
            set
            {
                sharedControlsPage = value;
                value.Dock = DockStyle.Bottom;
                value.AutoSize = true;
                value.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                Controls.Add(value);
            }
        }

        public UltraTabsCollection Tabs { get; private set; }

        internal TabControl TabControl { get; private set; }

        void ISupportInitialize.BeginInit()
        {
            SuspendLayout();
        }

        void ISupportInitialize.EndInit()
        {
            ResumeLayout();
        }

        private void TabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            UltraTab tab = Tabs.Find(e.TabPage);
            if (tab != null && SelectedTabChanging != null)
            {
                var args = new SelectedTabChangingEventArgs(tab);
                SelectedTabChanging(this, args);
                e.Cancel = args.Cancel;
            }
        }
    }
}
