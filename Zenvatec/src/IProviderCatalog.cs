using Zenvatec.Presentation;
using Zenvatec.Rules;

namespace Zenvatec
{
    /// <summary>
    /// The providers that give an entity type its binding adapter, rule, presentation and
    /// presentation control.
    /// </summary>
    public interface IProviderCatalog
    {
        TypeProvider<IBindingAdapter> BindingAdapterProvider { get; }

        IPresentationControlProvider PresentationControlProvider { get; }

        TypeProvider<PresentationBase> PresentationProvider { get; }

        TypeProvider<IRule> RuleProvider { get; }
    }
}
