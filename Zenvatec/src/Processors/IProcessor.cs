using System.Collections;
using System.Reflection;

namespace Zenvatec.Processors
{
    /// <summary>
    /// One step of a proxy observer: it is given each event of the observed entity or collection.
    /// The "-ing" methods of reads, writes and calls may set the override value.
    /// </summary>
    public interface IProcessor
    {
        void ItemAdded(IList collection, object item);

        void ItemAdding(IList collection, object item);

        void ItemRemoved(IList collection, object item);

        void ItemRemoving(IList collection, object item);

        void ItemsCleared(IList collection);

        void ItemsClearing(IList collection);

        void MethodCalled(object entity, MethodInfo methodInfo, object returnValue, object[] methodArguments);

        void MethodCalling(object entity, MethodInfo methodInfo, ref object overrideValue, object[] methodArguments);

        void PropertyRead(object entity, PropertyInfo propertyInfo, object returnValue, object[] propertyArguments);

        void PropertyReading(object entity, PropertyInfo propertyInfo, ref object overrideValue, object[] propertyArguments);

        void PropertySet(object entity, PropertyInfo propertyInfo, object oldValue, object newValue, object[] propertyArguments);

        void PropertySetting(object entity, PropertyInfo propertyInfo, ref object overrideValue, object oldValue, object newValue, object[] propertyArguments);
    }
}
