// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinTabbedMdi and
// Infragistics.Win.UltraWinTabs): the tabbed MDI manager, which shows the MDI children of its form
// maximized, one tab each on a tab strip docked above them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabs
{
    public enum TabCloseButtonLocation { Default, HeaderArea }

    public enum TabCloseButtonVisibility { Default, WhenSelectedOrHotTracked }
}

namespace Infragistics.Win.UltraWinTabbedMdi
{
    using Infragistics.Win.UltraWinTabs;

    public enum MdiTabCloseAction { Default, Close }

    public enum ViewStyle { Default, Office2003 }

    public delegate void CancelableMdiTabEventHandler(object sender, CancelableMdiTabEventArgs e);

    public class CancelableMdiTabEventArgs : CancelEventArgs
    {
        public CancelableMdiTabEventArgs(MdiTab tab) { Tab = tab; }

        public MdiTab Tab { get; private set; }
    }

    /// <summary>
    /// Kept only: the tabs are those of a stock tab control.
    /// </summary>
    public class MdiTabSettings
    {
        private Appearance tabAppearance;

        public Appearance ActiveTabAppearance { get; set; }

        public DefaultableBoolean AllowClose { get; set; }

        public TabCloseButtonVisibility CloseButtonVisibility { get; set; }

        public DefaultableBoolean DisplayFormIcon { get; set; }

        public Appearance SelectedTabAppearance { get; set; }

        public Appearance TabAppearance
        {
            get { return tabAppearance ?? (tabAppearance = new Appearance()); }
            set { tabAppearance = value; }
        }

        public MdiTabCloseAction TabCloseAction { get; set; }
    }

    /// <summary>
    /// Kept only.
    /// </summary>
    public class MdiTabGroupSettings
    {
        public TabCloseButtonLocation CloseButtonLocation { get; set; }
    }

    public class MdiTab
    {
        internal MdiTab(Form form)
        {
            Form = form;
            Page = new TabPage(form.Text) { Size = System.Drawing.Size.Empty };
            Settings = new MdiTabSettings();
            form.TextChanged += (s, e) => Page.Text = form.Text;
        }

        public Form Form { get; private set; }

        public MdiTabSettings Settings { get; private set; }

        internal TabPage Page { get; private set; }
    }

    /// <summary>
    /// Takes over the MDI children of MdiParent (an MDI container by the end of its initialization):
    /// each is shown maximized with a tab on a strip above them (shown while there are any); a tab activates its child, the
    /// active child selects its tab. A tab the user selects raises TabSelecting first, and a cancel
    /// keeps the current tab. The appearance, grouping and close settings are kept only.
    /// </summary>
    public class UltraTabbedMdiManager : Component, ISupportInitialize
    {
        private readonly List<MdiTab> tabs = new List<MdiTab>();
        private readonly TabControl strip = new TabStrip { Dock = DockStyle.Top };
        private Form mdiParent;
        private MdiClient client;
        private bool activating;
        private Form activated;

        public UltraTabbedMdiManager(IContainer container)
        {
            container.Add(this);
            strip.Height = strip.Font.Height + 10;
            strip.Visible = false;
            strip.Selecting += Strip_Selecting;
            strip.SelectedIndexChanged += Strip_SelectedIndexChanged;
        }

        public event CancelableMdiTabEventHandler TabSelecting;

        /// <summary>
        /// The tab of the active child, or null when there is none.
        /// </summary>
        public MdiTab ActiveTab
        {
            get
            {
                Form form = mdiParent == null ? null : mdiParent.ActiveMdiChild;
                return tabs.FirstOrDefault(t => t.Form == form) ?? tabs.FirstOrDefault(t => t.Page == strip.SelectedTab);
            }
        }

        public bool AllowHorizontalTabGroups { get; set; }

        public DefaultableBoolean AllowNestedTabGroups { get; set; }

        public bool AllowVerticalTabGroups { get; set; }

        public Appearance Appearance { get; set; }

        public Form MdiParent
        {
            get { return mdiParent; }
            set
            {
                mdiParent = value;
                Attach();
            }
        }

        public string SettingsKey { get; set; }

        public MdiTabGroupSettings TabGroupSettings { get; private set; } = new MdiTabGroupSettings();

        public MdiTabSettings TabSettings { get; private set; } = new MdiTabSettings();

        public bool UseAppStyling { get; set; }

        public ViewStyle ViewStyle { get; set; }

        /// <summary>
        /// Holds the tab strip's layout until EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            strip.SuspendLayout();
        }

        public void EndUpdate()
        {
            strip.ResumeLayout();
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            Attach();
        }

        private void Attach()
        {
            if (client != null || mdiParent == null || !mdiParent.IsMdiContainer)
            {
                return;
            }
            client = mdiParent.Controls.OfType<MdiClient>().First();
            mdiParent.Controls.Add(strip);
            // Docked last of the form's docked controls, just above the MDI children.
            strip.BringToFront();
            client.BringToFront();
            client.ControlAdded += (s, e) => Add(e.Control as Form);
            client.ControlRemoved += (s, e) => Remove(e.Control as Form);
            mdiParent.MdiChildActivate += (s, e) => Activate(mdiParent.ActiveMdiChild);
            foreach (Form form in mdiParent.MdiChildren)
            {
                Add(form);
            }
        }

        private void Add(Form form)
        {
            if (form == null)
            {
                return;
            }
            var tab = new MdiTab(form);
            tabs.Add(tab);
            form.Activated += (s, e) => Activated(form);
            form.Deactivate += (s, e) => { if (activated == form) activated = null; };
            form.WindowState = FormWindowState.Maximized;
            activating = true;
            strip.TabPages.Add(tab.Page);
            strip.Visible = true;
            activating = false;
        }

        private void Remove(Form form)
        {
            MdiTab tab = tabs.FirstOrDefault(t => t.Form == form);
            if (tab != null)
            {
                tabs.Remove(tab);
                activating = true;
                strip.TabPages.Remove(tab.Page);
                strip.Visible = tabs.Count > 0;
                activating = false;
            }
        }

        /// <summary>
        /// Selects the tab of the child that became active, and gives the child its Activated
        /// event (and the child before it its Deactivate) when Mono's MDI client made it active
        /// without them (Form.Select does).
        /// </summary>
        private void Activate(Form form)
        {
            Select(form);
            if (form == null || form == activated)
            {
                return;
            }
            if (activated != null && !activated.IsDisposed)
            {
                Raise(activated, "OnDeactivate");
            }
            Raise(form, "OnActivated");
        }

        /// <summary>
        /// A child that Mono's MDI client activated while the one before it is still active (it
        /// leaves out Deactivate when the new child is already in front): that one is deactivated.
        /// </summary>
        private void Activated(Form form)
        {
            if (activated != null && activated != form && !activated.IsDisposed)
            {
                Raise(activated, "OnDeactivate");
            }
            activated = form;
        }

        private static void Raise(Form form, string method)
        {
            typeof(Form).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { EventArgs.Empty });
        }

        private void Select(Form form)
        {
            MdiTab tab = tabs.FirstOrDefault(t => t.Form == form);
            if (tab != null && strip.SelectedTab != tab.Page)
            {
                activating = true;
                strip.SelectedTab = tab.Page;
                activating = false;
            }
        }

        private void Strip_Selecting(object sender, TabControlCancelEventArgs e)
        {
            MdiTab tab = tabs.FirstOrDefault(t => t.Page == e.TabPage);
            if (!activating && tab != null && TabSelecting != null)
            {
                var args = new CancelableMdiTabEventArgs(tab);
                TabSelecting(this, args);
                e.Cancel = args.Cancel;
            }
        }

        private void Strip_SelectedIndexChanged(object sender, EventArgs e)
        {
            MdiTab tab = tabs.FirstOrDefault(t => t.Page == strip.SelectedTab);
            if (!activating && tab != null)
            {
                tab.Form.Activate();
            }
        }
    }

    /// <summary>
    /// The strip of tabs takes no focus, so that the MDI children keep theirs (and are activated
    /// and deactivated as the tabs change).
    /// </summary>
    internal class TabStrip : TabControl
    {
        public TabStrip()
        {
            SetStyle(ControlStyles.Selectable, false);
        }

        /// <summary>The tabs' pages hold nothing, so they take no room (and hide no tab).</summary>
        public override System.Drawing.Rectangle DisplayRectangle
        {
            get { return System.Drawing.Rectangle.Empty; }
        }
    }
}
