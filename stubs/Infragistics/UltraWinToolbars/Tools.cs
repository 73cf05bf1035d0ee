// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinToolbars): the tools of the
// toolbars manager (button, state button, popup menu), their shared and per-instance settings and the
// collections that hold them. A tool on a toolbar or in a popup menu is an instance of the manager's
// root tool with the same key: the root's settings, checked state and child tools are what it shows.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public enum ToolDisplayStyle { Default, ImageAndText, TextOnlyAlways, TextOnlyInMenus }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

    public delegate void BeforeToolDropdownEventHandler(object sender, BeforeToolDropdownEventArgs e);

    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool) { Tool = tool; }

        /// <summary>
        /// The manager's root tool that was clicked.
        /// </summary>
        public ToolBase Tool { get; private set; }
    }

    /// <summary>
    /// Raised before a popup menu tool's drop-down (or the context menu made from it) opens; Cancel
    /// keeps it closed.
    /// </summary>
    public class BeforeToolDropdownEventArgs : CancelEventArgs
    {
        public BeforeToolDropdownEventArgs(ToolBase tool) { Tool = tool; }

        public ToolBase Tool { get; private set; }
    }

    public class ToolAppearances
    {
        private Appearance appearance;

        /// <summary>
        /// Its Image (an Image) is the tool's image.
        /// </summary>
        public Appearance Appearance
        {
            get { return appearance ?? (appearance = new Appearance()); }
            set { appearance = value; }
        }

        /// <summary>
        /// Kept only.
        /// </summary>
        public Appearance PressedAppearanceOnToolbar { get; set; }
    }

    public class ToolPropsBase
    {
        internal ToolPropsBase() { }

        public ToolAppearances AppearancesLarge { get; private set; } = new ToolAppearances();

        public ToolAppearances AppearancesSmall { get; private set; } = new ToolAppearances();

        public virtual string Caption { get; set; }

        public virtual ToolDisplayStyle DisplayStyle { get; set; }
    }

    /// <summary>
    /// The settings that every instance of a tool shows; a change shows at once on the menu and tool
    /// strip items already made (images are read then too).
    /// </summary>
    public class SharedProps : ToolPropsBase
    {
        private readonly ToolBase tool;
        private string caption;
        private ToolDisplayStyle displayStyle;
        private bool enabled = true;
        private bool visible = true;
        private Shortcut shortcut;
        private string toolTipText;

        internal SharedProps(ToolBase tool) { this.tool = tool; }

        public override string Caption
        {
            get { return caption; }
            set { caption = value; tool.Refresh(); }
        }

        public override ToolDisplayStyle DisplayStyle
        {
            get { return displayStyle; }
            set { displayStyle = value; tool.Refresh(); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; tool.Refresh(); }
        }

        /// <summary>
        /// The shortcut of the tool's menu items.
        /// </summary>
        public Shortcut Shortcut
        {
            get { return shortcut; }
            set { shortcut = value; tool.Refresh(); }
        }

        public string ToolTipText
        {
            get { return toolTipText; }
            set { toolTipText = value; tool.Refresh(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; tool.Refresh(); }
        }
    }

    /// <summary>
    /// The settings of one placement of a tool: IsFirstInGroup puts a separator before it;
    /// RecentlyUsed is kept only.
    /// </summary>
    public class InstanceProps : ToolPropsBase
    {
        internal InstanceProps() { }

        public bool IsFirstInGroup { get; set; }

        public bool RecentlyUsed { get; set; }
    }

    public abstract class ToolBase
    {
        private readonly List<ToolStripItem> items = new List<ToolStripItem>();

        protected ToolBase(string key)
        {
            Key = key;
            SharedPropsInternal = new SharedProps(this);
            InstanceProps = new InstanceProps();
        }

        /// <summary>
        /// Raised (for a popup menu tool) before its drop-down opens.
        /// </summary>
        public event BeforeToolDropdownEventHandler BeforeToolDropdown;

        /// <summary>
        /// Raised after the manager's ToolClick when this tool is clicked.
        /// </summary>
        public event ToolClickEventHandler ToolClick;

        public InstanceProps InstanceProps { get; private set; }

        public string Key { get; private set; }

        public SharedProps SharedProps
        {
            get { return SharedPropsInternal; }
        }

        public SharedProps SharedPropsInternal { get; private set; }

        internal UltraToolbarsManager Manager { get; set; }

        internal virtual void Click()
        {
            OnToolClick();
        }

        internal void OnToolClick()
        {
            var args = new ToolClickEventArgs(this);
            Manager?.OnToolClick(args);
            ToolClick?.Invoke(Manager, args);
        }

        internal bool OnBeforeToolDropdown()
        {
            var args = new BeforeToolDropdownEventArgs(this);
            BeforeToolDropdown?.Invoke(Manager, args);
            return args.Cancel;
        }

        /// <summary>
        /// Shows the tool through one more item, which is dropped again when it is disposed.
        /// </summary>
        internal void Show(ToolStripItem item)
        {
            items.Add(item);
            item.Disposed += (s, e) => items.Remove(item);
            Apply(item);
        }

        internal void Refresh()
        {
            foreach (ToolStripItem item in items)
            {
                Apply(item);
            }
        }

        private void Apply(ToolStripItem item)
        {
            SharedProps props = SharedPropsInternal;
            bool inMenu = item is ToolStripMenuItem;
            var image = ((item.Tag as string) == "large" ? props.AppearancesLarge.Appearance.Image as Image : null)
                ?? props.AppearancesSmall.Appearance.Image as Image;
            item.Text = props.Caption;
            item.Image = image;
            item.Enabled = props.Enabled;
            item.Visible = props.Visible;
            item.ToolTipText = props.ToolTipText;
            switch (props.DisplayStyle)
            {
                case ToolDisplayStyle.ImageAndText:
                    item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    break;
                case ToolDisplayStyle.TextOnlyAlways:
                    item.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    break;
                case ToolDisplayStyle.TextOnlyInMenus:
                    item.DisplayStyle = inMenu || image == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.Image;
                    break;
                default:
                    item.DisplayStyle = inMenu ? ToolStripItemDisplayStyle.ImageAndText : image == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.Image;
                    break;
            }
            var menuItem = item as ToolStripMenuItem;
            if (menuItem != null && props.Shortcut != Shortcut.None)
            {
                menuItem.ShortcutKeys = (Keys)props.Shortcut;
            }
            var state = this as StateButtonTool;
            if (state != null)
            {
                if (menuItem != null)
                {
                    menuItem.Checked = state.Checked;
                }
                else if (item is ToolStripButton)
                {
                    ((ToolStripButton)item).Checked = state.Checked;
                }
            }
        }
    }

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key) { }
    }

    /// <summary>
    /// A tool that stays pressed. Setting Checked to a new value (or clicking it) raises ToolClick; in
    /// an option set checking one unchecks the others, and a checked one stays checked on a click
    /// unless the set allows all up.
    /// </summary>
    public class StateButtonTool : ToolBase
    {
        private bool isChecked;

        public StateButtonTool(string key, string optionSetKey) : base(key)
        {
            OptionSetKey = optionSetKey;
        }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                if (value && !string.IsNullOrEmpty(OptionSetKey) && Manager != null)
                {
                    foreach (StateButtonTool other in Manager.Tools.OfType<StateButtonTool>())
                    {
                        if (other != this && other.isChecked && other.OptionSetKey == OptionSetKey)
                        {
                            other.isChecked = false;
                            other.Refresh();
                        }
                    }
                }
                Refresh();
                OnToolClick();
            }
        }

        public string OptionSetKey { get; set; }

        internal override void Click()
        {
            OptionSet set = Manager == null ? null : Manager.OptionSets.Find(OptionSetKey);
            if (!isChecked || set == null || set.AllowAllUp)
            {
                Checked = !isChecked;
            }
        }
    }

    /// <summary>
    /// A tool whose child tools drop down as a menu.
    /// </summary>
    public class PopupMenuTool : ToolBase
    {
        public PopupMenuTool(string key) : base(key)
        {
            Tools = new ToolsCollection(null);
        }

        public ToolsCollection Tools { get; private set; }
    }

    /// <summary>
    /// Tools by key or position. The manager's own collection holds the root tools; a key that it
    /// does not hold gives null.
    /// </summary>
    public class ToolsCollection : IEnumerable<ToolBase>
    {
        private readonly List<ToolBase> tools = new List<ToolBase>();
        private readonly UltraToolbarsManager manager;

        internal ToolsCollection(UltraToolbarsManager manager)
        {
            this.manager = manager;
        }

        public int Count
        {
            get { return tools.Count; }
        }

        public ToolBase this[string key]
        {
            get { return tools.FirstOrDefault(t => t.Key == key); }
        }

        public ToolBase this[int index]
        {
            get { return tools[index]; }
        }

        public void AddRange(ToolBase[] range)
        {
            foreach (ToolBase tool in range)
            {
                if (manager != null)
                {
                    tool.Manager = manager;
                }
                tools.Add(tool);
            }
        }

        public IEnumerator<ToolBase> GetEnumerator()
        {
            return tools.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class OptionSet
    {
        internal OptionSet(bool allowAllUp, string key)
        {
            AllowAllUp = allowAllUp;
            Key = key;
        }

        public bool AllowAllUp { get; private set; }

        public string Key { get; private set; }
    }

    public class OptionSetsCollection
    {
        private readonly List<OptionSet> sets = new List<OptionSet>();

        internal OptionSetsCollection() { }

        public OptionSet Add(bool allowAllUp, string key)
        {
            var set = new OptionSet(allowAllUp, key);
            sets.Add(set);
            return set;
        }

        internal OptionSet Find(string key)
        {
            return sets.FirstOrDefault(s => s.Key == key);
        }
    }
}
