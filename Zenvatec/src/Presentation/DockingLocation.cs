namespace Zenvatec.Presentation
{
    /// <summary>
    /// Where a requested presentation is docked in the shell.
    /// </summary>
    public enum DockingLocation
    {
        Fill,
        Left,
        Top,
        Right,
        Bottom
    }
}
