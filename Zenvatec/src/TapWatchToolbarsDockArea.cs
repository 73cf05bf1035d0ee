using Infragistics.Win.UltraWinToolbars;

namespace Zenvatec
{
    /// <summary>
    /// A dock area of the Main window's toolbars (one for each side of the window, set up in
    /// Main.Designer.cs with its DockedPosition and the window's ToolbarsManager).
    /// </summary>
    public class TapWatchToolbarsDockArea : UltraToolbarsDockArea
    {
    }
}
