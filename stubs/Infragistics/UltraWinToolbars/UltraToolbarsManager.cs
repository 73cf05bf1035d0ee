// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinToolbars): the toolbars
// manager, which builds a MenuStrip for the main menu bar and a ToolStrip for each other toolbar of a
// form, the toolbars and their settings, and the dock areas that hold them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public enum DockedPosition { Top, Bottom, Left, Right }

    public enum RuntimeCustomizationOptions { None }

    /// <summary>
    /// FillEntireRow needs nothing (a docked strip fills its row); ToolSpacing spaces the items;
    /// UseLargeImages True shows the tools' large images. The rest is kept only.
    /// </summary>
    public class ToolbarSettings
    {
        public DefaultableBoolean AllowCustomize { get; set; }

        public DefaultableBoolean AllowHiding { get; set; }

        public DefaultableBoolean FillEntireRow { get; set; }

        public int ToolSpacing { get; set; }

        public DefaultableBoolean UseLargeImages { get; set; }
    }

    /// <summary>
    /// Kept only.
    /// </summary>
    public class MenuSettings
    {
        public Appearance IconAreaAppearance { get; set; }
    }

    /// <summary>
    /// One toolbar: its tools (instances of the manager's tools with the same keys) shown as a strip
    /// docked to its DockedPosition, in the order of DockedRow. The floating and list settings are
    /// kept only.
    /// </summary>
    public class UltraToolbar
    {
        public UltraToolbar(string key)
        {
            Key = key;
            NonInheritedTools = new ToolsCollection(null);
            Settings = new ToolbarSettings();
        }

        public int DockedColumn { get; set; }

        public DockedPosition DockedPosition { get; set; }

        public int DockedRow { get; set; }

        public Point FloatingLocation { get; set; }

        public Size FloatingSize { get; set; }

        /// <summary>
        /// True makes it the form's MenuStrip.
        /// </summary>
        public bool IsMainMenuBar { get; set; }

        public bool IsStockToolbar { get; set; }

        public string Key { get; private set; }

        public ToolsCollection NonInheritedTools { get; private set; }

        public ToolbarSettings Settings { get; private set; }

        public bool ShowInToolbarList { get; set; }

        public string Text { get; set; }
    }

    public class UltraToolbarsCollection : IEnumerable<UltraToolbar>
    {
        private readonly List<UltraToolbar> toolbars = new List<UltraToolbar>();

        internal UltraToolbarsCollection() { }

        public void AddRange(UltraToolbar[] range)
        {
            toolbars.AddRange(range);
        }

        public IEnumerator<UltraToolbar> GetEnumerator()
        {
            return toolbars.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The strip of a form's side that holds the toolbars docked there, as high (or wide) as they are.
    /// </summary>
    public class UltraToolbarsDockArea : Panel
    {
        private DockedPosition dockedPosition;
        private UltraToolbarsManager toolbarsManager;

        public DockedPosition DockedPosition
        {
            get { return dockedPosition; }
            set
            {
                dockedPosition = value;
                Dock = ToDock(value);
            }
        }

        public UltraToolbarsManager ToolbarsManager
        {
            get { return toolbarsManager; }
            set
            {
                toolbarsManager = value;
                if (value != null)
                {
                    value.DockAreas.Add(this);
                }
            }
        }

        public bool UseAppStyling { get; set; }

        internal static DockStyle ToDock(DockedPosition position)
        {
            return position == DockedPosition.Bottom ? DockStyle.Bottom : position == DockedPosition.Left ? DockStyle.Left
                : position == DockedPosition.Right ? DockStyle.Right : DockStyle.Top;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int size = Controls.Cast<Control>().Sum(c => Dock == DockStyle.Top || Dock == DockStyle.Bottom ? c.Height : c.Width);
            if (Dock == DockStyle.Top || Dock == DockStyle.Bottom)
            {
                Height = size;
            }
            else
            {
                Width = size;
            }
        }
    }

    /// <summary>
    /// Builds the strips of its toolbars on its form (DockWithinContainer) when its initialization
    /// ends: each button or state button item raises ToolClick with the tool, each popup menu tool
    /// drops down its child tools after BeforeToolDropdown. The strips go into the dock area of their
    /// side, or onto the form when it has none. Appearance gives the strips their back colour; the
    /// other settings are kept only.
    /// </summary>
    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        public UltraToolbarsManager(IContainer container)
        {
            container.Add(this);
            Tools = new ToolsCollection(this);
        }

        public event ToolClickEventHandler ToolClick;

        public Appearance Appearance { get; set; }

        public int DesignerFlags { get; set; }

        public Control DockWithinContainer { get; set; }

        public Type DockWithinContainerBaseType { get; set; }

        public bool LockToolbars { get; set; }

        public MenuSettings MenuSettings { get; private set; } = new MenuSettings();

        public OptionSetsCollection OptionSets { get; private set; } = new OptionSetsCollection();

        public RuntimeCustomizationOptions RuntimeCustomizationOptions { get; set; }

        public int ShowFullMenusDelay { get; set; }

        public UltraToolbarsCollection Toolbars { get; private set; } = new UltraToolbarsCollection();

        public ToolbarSettings ToolbarSettings { get; private set; } = new ToolbarSettings();

        public ToolsCollection Tools { get; private set; }

        public bool UseAppStyling { get; set; }

        public DefaultableBoolean UseOsThemes { get; set; }

        internal List<UltraToolbarsDockArea> DockAreas { get; private set; } = new List<UltraToolbarsDockArea>();

        /// <summary>
        /// Gives the control a context menu of the child tools of the popup menu tool with that key.
        /// </summary>
        public void SetContextMenuUltra(Control control, string key)
        {
            var popup = (PopupMenuTool)Tools[key];
            var menu = new ContextMenuStrip();
            AddItems(menu.Items, popup);
            menu.Opening += (s, e) => e.Cancel = popup.OnBeforeToolDropdown();
            SetContextMenu(control, control.ContextMenuStrip, menu);
            control.Disposed += (s, e) => menu.Dispose();
        }

        /// <summary>
        /// Windows hands a right click that a control does not take to its parent, Mono's controls
        /// do not: the control and those in it that have no menu of their own get the menu.
        /// </summary>
        private static void SetContextMenu(Control control, ContextMenuStrip previous, ContextMenuStrip menu)
        {
            if (control.ContextMenuStrip == null || control.ContextMenuStrip == previous) control.ContextMenuStrip = menu;
            foreach (Control child in control.Controls) SetContextMenu(child, previous, menu);
        }

        internal void OnToolClick(ToolClickEventArgs e)
        {
            ToolClick?.Invoke(this, e);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            // A strip docked later sits further in, so the first row is docked last.
            foreach (UltraToolbar toolbar in Toolbars.OrderByDescending(t => t.DockedRow))
            {
                ToolStrip strip = toolbar.IsMainMenuBar ? new MenuStrip() : new ToolStrip();
                strip.Text = toolbar.Text;
                if (Appearance != null && !Appearance.BackColor.IsEmpty)
                {
                    strip.BackColor = Appearance.BackColor;
                }
                foreach (ToolBase tool in toolbar.NonInheritedTools)
                {
                    ToolStripItem item = AddItem(strip.Items, tool, toolbar.IsMainMenuBar, toolbar.Settings.UseLargeImages == DefaultableBoolean.True);
                    if (toolbar.Settings.ToolSpacing > 0)
                    {
                        item.Margin = new Padding(toolbar.Settings.ToolSpacing / 2, 1, toolbar.Settings.ToolSpacing / 2, 2);
                    }
                }
                UltraToolbarsDockArea area = DockAreas.FirstOrDefault(a => a.DockedPosition == toolbar.DockedPosition);
                strip.Dock = UltraToolbarsDockArea.ToDock(toolbar.DockedPosition);
                (area ?? DockWithinContainer).Controls.Add(strip);
                if (toolbar.IsMainMenuBar && DockWithinContainer is Form)
                {
                    ((Form)DockWithinContainer).MainMenuStrip = (MenuStrip)strip;
                }
            }
        }

        private void AddItems(ToolStripItemCollection items, PopupMenuTool popup)
        {
            foreach (ToolBase tool in popup.Tools)
            {
                AddItem(items, tool, true, false);
            }
        }

        /// <summary>
        /// Adds the item of a tool instance (a menu item in a menu), shown through the manager's tool of
        /// its key.
        /// </summary>
        private ToolStripItem AddItem(ToolStripItemCollection items, ToolBase instance, bool inMenu, bool large)
        {
            ToolBase tool = Tools[instance.Key] ?? instance;
            if (instance.InstanceProps.IsFirstInGroup && items.Count > 0)
            {
                items.Add(new ToolStripSeparator());
            }
            ToolStripItem item;
            var popup = tool as PopupMenuTool;
            if (popup != null)
            {
                var dropDownItem = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
                AddItems(dropDownItem.DropDownItems, popup);
                dropDownItem.DropDown.Opening += (s, e) => e.Cancel = popup.OnBeforeToolDropdown();
                item = dropDownItem;
            }
            else
            {
                item = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
                item.Click += (s, e) => tool.Click();
            }
            item.Name = instance.Key;
            item.Tag = large ? "large" : null;
            items.Add(item);
            tool.Show(item);
            return item;
        }
    }
}
