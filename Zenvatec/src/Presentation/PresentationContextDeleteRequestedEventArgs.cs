using System;

namespace Zenvatec.Presentation
{
    /// <summary>
    /// Provides event arguments for the PresentationContextDeleteRequested event.
    /// </summary>
    public class PresentationContextDeleteRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the PresentationContextDeleteRequestedEventArgs class.
        /// </summary>
        public PresentationContextDeleteRequestedEventArgs()
        {

        }
    }
}
