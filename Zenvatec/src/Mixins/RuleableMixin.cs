/*
 * Backs IDataErrorInfo with an IRule looked up for the target's entity type. The rule is found and
 * initialized once by InitializeRule. Error and the column indexer then read its messages.
 */
using System;
using System.ComponentModel;
using Zenvatec.Rules;

namespace Zenvatec.Mixins
{
    [Serializable]
    public class RuleableMixin : IRuleable, IDataErrorInfo
    {
        public IRule Rule { get; set; }

        /// <summary>
        /// Leaves Rule unchanged when there is no provider catalog.
        /// </summary>
        public void InitializeRule(object target)
        {
            if (ApplicationContext.ProviderCatalog != null)
            {
                // Overwrites Rule even when the provider returns null, which clears any earlier
                // rule.
                this.Rule = ApplicationContext.ProviderCatalog.RuleProvider.GetInstance(target.GetEntityType());
                if (this.Rule != null)
                {
                    this.Rule.Initialize(target);
                }
            }
        }

        public string Error
        {
            get 
            {
                if (this.Rule != null)
                {
                    return this.Rule.EntityError;
                }
                // An empty string tells IDataErrorInfo consumers there is no error.
                return string.Empty;
            }
        }

        public string this[string columnName]
        {
            get 
            {
                // Columns without an entry, or any column when Rule is null, yield an empty string
                // rather than throwing.
                if (this.Rule != null && this.Rule.PropertyErrors.ContainsKey(columnName))
                {
                    return this.Rule.PropertyErrors[columnName];
                }
                return string.Empty;
            }
        }
    }
}
