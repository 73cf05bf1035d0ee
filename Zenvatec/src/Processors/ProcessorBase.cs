using System.Collections;
using System.Reflection;

namespace Zenvatec.Processors
{
    /// <summary>
    /// A processor that ignores every event; processors override the ones they handle.
    /// </summary>
    public abstract class ProcessorBase : IProcessor
    {
        public virtual void ItemAdded(IList collection, object item) { }

        public virtual void ItemAdding(IList collection, object item) { }

        public virtual void ItemRemoved(IList collection, object item) { }

        public virtual void ItemRemoving(IList collection, object item) { }

        public virtual void ItemsCleared(IList collection) { }

        public virtual void ItemsClearing(IList collection) { }

        public virtual void MethodCalled(object entity, MethodInfo methodInfo, object returnValue, object[] methodArguments) { }

        public virtual void MethodCalling(object entity, MethodInfo methodInfo, ref object overrideValue, object[] methodArguments) { }

        public virtual void PropertyRead(object entity, PropertyInfo propertyInfo, object returnValue, object[] propertyArguments) { }

        public virtual void PropertyReading(object entity, PropertyInfo propertyInfo, ref object overrideValue, object[] propertyArguments) { }

        public virtual void PropertySet(object entity, PropertyInfo propertyInfo, object oldValue, object newValue, object[] propertyArguments) { }

        public virtual void PropertySetting(object entity, PropertyInfo propertyInfo, ref object overrideValue, object oldValue, object newValue, object[] propertyArguments) { }

        /// <summary>
        /// True for a property of the entity's own class; false for the framework's interface
        /// properties that the mixins add (DataSource, Rule, Parent and the like).
        /// </summary>
        protected static bool IsEntityProperty(PropertyInfo propertyInfo)
        {
            return propertyInfo != null && !propertyInfo.DeclaringType.IsInterface;
        }
    }
}
