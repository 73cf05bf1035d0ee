/*
 * Holds an IProxyObserver reference. The field is NonSerialized, so a deserialized mixin starts
 * with a null observer.
 */
using System;

namespace Zenvatec.Mixins
{
    [Serializable]
    public class ObservableMixin : IObservable
    {
        [NonSerialized]
        private IProxyObserver observer;

        public IProxyObserver Observer
        {
            get { return observer; }
            set { observer = value; }
        }
    }
}
