using System;
using System.Collections;

namespace Zenvatec.Presentation
{
    /// <summary>
    /// What the user is working on and the requests between the shell and the presentation
    /// controls. The handlers are plain delegate fields: a control assigns its own, and anyone
    /// may raise them.
    /// </summary>
    public class PresentationContext
    {
        /// <summary>
        /// Raised when an entity is marked clean or dirty.
        /// </summary>
        public EventHandler<EventArgs> ContextChanged;

        public EventHandler<PresentationContextCancelRequestedEventArgs> CancelRequested;

        public EventHandler<PresentationContextRefreshRequestedEventArgs> RefreshRequested;

        public EventHandler<PresentationContextUpdateRequestedEventArgs> UpdateRequested;

        public IPresentationControl ActiveControl { get; set; }

        public System.ComponentModel.PropertyDescriptor ActiveField { get; set; }

        public object ActiveObject { get; set; }

        public IList SelectedObjects { get; set; }
    }
}
