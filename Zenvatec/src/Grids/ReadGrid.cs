namespace Zenvatec.Grids
{
    /// <summary>
    /// Grid of the reads of the active property's meters. Its saved layout is deleted
    /// (DeleteLayout) when a database upgrade changes its columns.
    /// </summary>
    class ReadGrid : TapWatchGridBase
    {
    }
}
