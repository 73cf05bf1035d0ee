using System;

namespace Zenvatec.Presentation
{
    /// <summary>
    /// Provides event arguments for the PresentationContextCancelRequested event.
    /// </summary>
    public class PresentationContextCancelRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the PresentationContextCancelRequestedEventArgs class.
        /// </summary>
        public PresentationContextCancelRequestedEventArgs()
        {

        }
    }
}
