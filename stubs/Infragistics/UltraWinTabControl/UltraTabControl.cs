// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinTabControl): a tab control
// whose tabs, added by key and text (or made by a designer and added as a range), each hold a page
// control, over a TabControl.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
    public delegate void SelectedTabChangingEventHandler(object sender, SelectedTabChangingEventArgs e);

    public delegate void ActiveTabChangedEventHandler(object sender, ActiveTabChangedEventArgs e);

    public class ActiveTabChangedEventArgs : EventArgs
    {
    }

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
        private UltraTabPageControl tabPage;

        /// <summary>
        /// A tab as a designer makes it, given its key, text and page control before it is added.
        /// </summary>
        public UltraTab()
            : this(null, string.Empty)
        {
        }

        internal UltraTab(string key, string text)
        {
            Page = new TabPage(text) { Name = key };
            Key = key;
            TabPage = new UltraTabPageControl();
        }

        public string Key
        {
            get { return Page.Name; }
            set { Page.Name = value; }
        }

        /// <summary>
        /// The tab's controls; a page control given to it is moved onto the tab.
        /// </summary>
        public UltraTabPageControl TabPage
        {
            get { return tabPage; }
            set
            {
                if (tabPage != null)
                {
                    Page.Controls.Remove(tabPage);
                }
                tabPage = value;
                tabPage.Dock = DockStyle.Fill;
                Page.Controls.Add(tabPage);
            }
        }

        public string Text
        {
            get { return Page.Text; }
            set { Page.Text = value; }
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

        public void AddRange(UltraTab[] tabs)
        {
            foreach (UltraTab tab in tabs)
            {
                this.tabs.Add(tab);
                owner.TabControl.TabPages.Add(tab.Page);
            }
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
        private bool initializing;
        private UltraTabSharedControlsPage sharedControlsPage;

        public UltraTabControl()
        {
            TabControl = new TabControl { Dock = DockStyle.Fill };
            TabControl.Selecting += TabControl_Selecting;
            TabControl.SelectedIndexChanged += TabControl_SelectedIndexChanged;
            Controls.Add(TabControl);
            Tabs = new UltraTabsCollection(this);
        }

        /// <summary>
        /// Raised when another tab has become active (not while the control is initialized).
        /// </summary>
        public event ActiveTabChangedEventHandler ActiveTabChanged;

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

        /// <summary>The tab shown; the same as ActiveTab (the stock tab control has no separate focus tab).</summary>
        public UltraTab SelectedTab
        {
            get { return ActiveTab; }
            set { ActiveTab = value; }
        }

        public UltraTabsCollection Tabs { get; private set; }

        internal TabControl TabControl { get; private set; }

        public void BeginUpdate()
        {
            SuspendLayout();
        }

        public void EndUpdate()
        {
            ResumeLayout();
        }

        void ISupportInitialize.BeginInit()
        {
            initializing = true;
            SuspendLayout();
        }

        void ISupportInitialize.EndInit()
        {
            initializing = false;
            ResumeLayout();
        }

        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Tabs.Find(TabControl.SelectedTab) != null && !initializing)
            {
                ActiveTabChanged?.Invoke(this, new ActiveTabChangedEventArgs());
            }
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
