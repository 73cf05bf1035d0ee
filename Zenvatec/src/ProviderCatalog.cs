/*
 * Builds its four providers in the constructor: empty type providers for binding adapters,
 * presentations and rules, and a Windows presentation-control provider given the catalog itself.
 */
using Zenvatec.Presentation;
using Zenvatec.Rules;

namespace Zenvatec
{
    /// <summary>
    /// A provider catalog whose types are registered by the program (or a test) at start.
    /// </summary>
    public class ProviderCatalog : IProviderCatalog
    {
        public ProviderCatalog()
        {
            BindingAdapterProvider = new TypeProvider<IBindingAdapter>();
            // The catalog is handed over here while PresentationProvider and RuleProvider are
            // still null.
            PresentationControlProvider = new Presentation.Windows.PresentationControlProvider(this);
            PresentationProvider = new TypeProvider<PresentationBase>();
            RuleProvider = new TypeProvider<IRule>();
        }

        public TypeProvider<IBindingAdapter> BindingAdapterProvider { get; private set; }

        /// <summary>
        /// Unlike the other providers, this one may be replaced from outside after construction.
        /// </summary>
        public IPresentationControlProvider PresentationControlProvider { get; set; }

        public TypeProvider<PresentationBase> PresentationProvider { get; private set; }

        public TypeProvider<IRule> RuleProvider { get; private set; }
    }
}
