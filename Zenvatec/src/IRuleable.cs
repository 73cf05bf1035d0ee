using Zenvatec.Rules;

namespace Zenvatec
{
    /// <summary>
    /// An object validated by the rule that the provider catalog gives for its type.
    /// </summary>
    public interface IRuleable
    {
        IRule Rule { get; set; }

        void InitializeRule(object target);
    }
}
