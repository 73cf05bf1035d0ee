namespace Zenvatec.Grids
{
    /// <summary>
    /// Grid of the check-ins of the active property's devices. Its saved layout is deleted
    /// (DeleteLayout) when a database upgrade changes its columns.
    /// </summary>
    class CheckinMonitorGrid : TapWatchGridBase
    {
    }
}
