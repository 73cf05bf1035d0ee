using System;

namespace Zenvatec.Presentation
{
    /// <summary>
    /// Provides event arguments for the PresentationContextRefreshRequested event.
    /// </summary>
    public class PresentationContextRefreshRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the PresentationContextRefreshRequestedEventArgs class.
        /// </summary>
        public PresentationContextRefreshRequestedEventArgs()
        {

        }
    }
}
