using System.Collections.Generic;

namespace Zenvatec.Rules
{
    /// <summary>
    /// The validation rule of an entity type: errors for the whole entity and per property.
    /// </summary>
    public interface IRule
    {
        string EntityError { get; }

        bool IsBroken { get; }

        IDictionary<string, string> PropertyErrors { get; }

        void Initialize(object target);

        /// <summary>
        /// Checks the target again; the rule processor calls it after each property is set.
        /// </summary>
        void Validate();
    }
}
