using System.Reflection;

namespace Zenvatec.Processors
{
    /// <summary>
    /// Validates an entity against its rule each time one of its properties is set.
    /// </summary>
    public class RuleProcessor : ProcessorBase
    {
        public override void PropertySet(object entity, PropertyInfo propertyInfo, object oldValue, object newValue, object[] propertyArguments)
        {
            IRuleable ruleable = entity as IRuleable;
            if (IsEntityProperty(propertyInfo) && ruleable != null && ruleable.Rule != null)
            {
                ruleable.Rule.Validate();
            }
        }
    }
}
