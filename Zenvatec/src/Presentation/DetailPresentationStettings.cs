namespace Zenvatec.Presentation
{
    /// <summary>
    ///  Provides a means by which the detail context can be configured.
    /// </summary>
    public class DetailPresentationStettings : PresentationSettingsBase
    {
        /// <summary>
        ///  Creates a new instance of the DetailPresentationStettings class.
        /// </summary>
        public DetailPresentationStettings()
        {

        }
    }
}
