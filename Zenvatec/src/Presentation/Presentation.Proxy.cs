/*
 * Wraps one entity together with a presentation, and at construction builds the list of per-field
 * proxies that ties each presentation field to this wrapper. All three properties are set only by
 * the constructor.
 */
namespace Zenvatec.Presentation
{
    public class PresentationProxy
    {
        private object _entity;
        private PresentationProxyFieldCollection _fields;
        private PresentationBase _presentation;

        public PresentationProxy(object entity, PresentationBase presentation)
        {
            Entity = entity;
            Presentation = presentation;
            var proxyFieldCollection = new PresentationProxyFieldCollection(this, presentation);

            // The sort runs before the collection is published through Fields, so consumers only
            // ever see the order defined by PresentationProxyFieldGroupComparer.
            proxyFieldCollection.Sort(new PresentationProxyFieldGroupComparer());

            Fields = proxyFieldCollection;
        }

        public object Entity
        {
            get { return _entity; }
            private set { _entity = value; }
        }

        public PresentationProxyFieldCollection Fields
        {
            get { return _fields; }
            private set { _fields = value; }
        }

        public PresentationBase Presentation
        {
            get { return _presentation; }
            private set { _presentation = value; }
        }
    }
}
