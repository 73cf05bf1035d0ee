namespace Zenvatec.Presentation
{
    /// <summary>
    ///  Provides a means by which the grid context can be configured.
    /// </summary>
    public class GridPresentationSettings : PresentationSettingsBase
    {
        /// <summary>
        ///  Creates a new instance of the GridPresentationSettings class.
        /// </summary>
        public GridPresentationSettings()
        {

        }
    }
}
