using System;

namespace Zenvatec.Presentation
{
    /// <summary>
    /// Provides event arguments for the PresentationContext's UpdateRequested handler.
    /// </summary>
    public class PresentationContextUpdateRequestedEventArgs : EventArgs
    {
        public PresentationContextUpdateRequestedEventArgs(UpdateType updateType)
        {
            UpdateType = updateType;
        }

        public UpdateType UpdateType { get; private set; }
    }
}
