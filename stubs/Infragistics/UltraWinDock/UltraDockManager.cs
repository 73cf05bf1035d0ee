// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinDock): the dock manager of
// a form, its unpinned tab areas and its auto-hide control. Nothing is docked through them, so they
// keep their settings, and the controls stay empty and hidden.
using System.ComponentModel;
using System.Configuration;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinDock
{
    public class UltraDockManager : Component, ISupportInitialize, IPersistComponentSettings
    {
        public UltraDockManager(IContainer container)
        {
            container.Add(this);
        }

        public Control HostControl { get; set; }

        public bool SaveSettings { get; set; }

        public string SettingsKey { get; set; }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        /// <summary>
        /// Nothing is docked, so there is no layout to load, save or reset.
        /// </summary>
        void IPersistComponentSettings.LoadComponentSettings()
        {
        }

        void IPersistComponentSettings.ResetComponentSettings()
        {
        }

        void IPersistComponentSettings.SaveComponentSettings()
        {
        }
    }

    /// <summary>
    /// The side strip of a form that would hold the tabs of unpinned panes.
    /// </summary>
    public class UnpinnedTabArea : Panel
    {
        public UnpinnedTabArea()
        {
            Visible = false;
        }

        public UltraDockManager Owner { get; set; }
    }

    /// <summary>
    /// The control that would show an unpinned pane.
    /// </summary>
    public class AutoHideControl : Panel
    {
        public AutoHideControl()
        {
            Visible = false;
        }

        public UltraDockManager Owner { get; set; }
    }
}
