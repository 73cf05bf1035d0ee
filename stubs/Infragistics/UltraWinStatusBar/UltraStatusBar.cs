// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinStatusBar): the status bar
// over a StatusStrip, its panels over status labels.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinStatusBar
{
    public class UltraStatusPanel
    {
        internal UltraStatusPanel(string key)
        {
            Key = key;
            Label = new ToolStripStatusLabel { Name = key };
        }

        public string Key { get; private set; }

        /// <summary>
        /// Set it on the bar's thread (the caller invokes when needed).
        /// </summary>
        public string Text
        {
            get { return Label.Text; }
            set { Label.Text = value; }
        }

        internal ToolStripStatusLabel Label { get; private set; }
    }

    /// <summary>
    /// The panels from left to right, by position or key; Add(key) puts a new one at the right end.
    /// </summary>
    public class UltraStatusPanelsCollection : IEnumerable<UltraStatusPanel>
    {
        private readonly List<UltraStatusPanel> panels = new List<UltraStatusPanel>();
        private readonly UltraStatusBar bar;

        internal UltraStatusPanelsCollection(UltraStatusBar bar)
        {
            this.bar = bar;
        }

        public int Count
        {
            get { return panels.Count; }
        }

        public UltraStatusPanel this[int index]
        {
            get { return panels[index]; }
        }

        public UltraStatusPanel this[string key]
        {
            get { return panels.First(p => p.Key == key); }
        }

        public UltraStatusPanel Add(string key)
        {
            var panel = new UltraStatusPanel(key);
            panels.Add(panel);
            bar.Items.Add(panel.Label);
            bar.ShowBorder(panel);
            return panel;
        }

        public IEnumerator<UltraStatusPanel> GetEnumerator()
        {
            return panels.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Docked at the bottom of its form. BorderStylePanel other than Default or None gives each panel's
    /// label a sunken border (which Mono's renderer does not draw); BorderStyle is kept only.
    /// </summary>
    public class UltraStatusBar : StatusStrip
    {
        private UIElementBorderStyle borderStylePanel;

        public UltraStatusBar()
        {
            Panels = new UltraStatusPanelsCollection(this);
        }

        public UIElementBorderStyle BorderStyle { get; set; }

        public UIElementBorderStyle BorderStylePanel
        {
            get { return borderStylePanel; }
            set
            {
                borderStylePanel = value;
                foreach (UltraStatusPanel panel in Panels)
                {
                    ShowBorder(panel);
                }
            }
        }

        public UltraStatusPanelsCollection Panels { get; private set; }

        internal void ShowBorder(UltraStatusPanel panel)
        {
            bool border = borderStylePanel != UIElementBorderStyle.Default && borderStylePanel != UIElementBorderStyle.None;
            panel.Label.BorderSides = border ? ToolStripStatusLabelBorderSides.All : ToolStripStatusLabelBorderSides.None;
            panel.Label.BorderStyle = Border3DStyle.SunkenOuter;
        }
    }
}
