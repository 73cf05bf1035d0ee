using System.Collections;
using System.Reflection;

namespace Zenvatec.Processors
{
    /// <summary>
    /// Joins a generated entity to its binding adapter. A property of the entity's class is read
    /// from, and written to, the adapter's public property of the same name, which reads and writes
    /// the record; a write marks the entity dirty. A fetch that found a record, or an update of one,
    /// marks the entity old. A list initialized with its records is filled with one entity per
    /// record, and items added to or removed from a bound list get or lose their records.
    /// </summary>
    public class BindingProcessor : ProcessorBase
    {
        public override void ItemAdded(IList collection, object item)
        {
            ICollectionBindingAdapter adapter = GetAdapter(collection) as ICollectionBindingAdapter;
            if (adapter != null)
            {
                adapter.AddEntity(item);
            }
        }

        public override void ItemRemoved(IList collection, object item)
        {
            ICollectionBindingAdapter adapter = GetAdapter(collection) as ICollectionBindingAdapter;
            if (adapter != null)
            {
                adapter.DeleteEntity(item);
            }
        }

        public override void MethodCalled(object entity, MethodInfo methodInfo, object returnValue, object[] methodArguments)
        {
            IBindable bindable = entity as IBindable;
            if (bindable == null || methodInfo.DeclaringType != typeof(IBindable))
            {
                return;
            }

            if ((methodInfo.Name == "Fetch" || methodInfo.Name == "Update") && bindable.DataSource != null)
            {
                bindable.MarkOld();
            }
            else if (methodInfo.Name == "Initialize" && methodArguments.Length == 2)
            {
                Fill(entity, bindable);
            }
        }

        public override void PropertyReading(object entity, PropertyInfo propertyInfo, ref object overrideValue, object[] propertyArguments)
        {
            object adapter;
            PropertyInfo adapterProperty = GetAdapterProperty(entity, propertyInfo, out adapter);
            if (adapterProperty != null && adapterProperty.CanRead)
            {
                overrideValue = adapterProperty.GetValue(adapter, null);
            }
        }

        public override void PropertySet(object entity, PropertyInfo propertyInfo, object oldValue, object newValue, object[] propertyArguments)
        {
            if (!IsEntityProperty(propertyInfo) || !(entity is IBindable))
            {
                return;
            }

            object adapter;
            PropertyInfo adapterProperty = GetAdapterProperty(entity, propertyInfo, out adapter);
            if (adapterProperty != null && adapterProperty.CanWrite)
            {
                adapterProperty.SetValue(adapter, newValue, null);
            }

            // After the adapter's write, which may have initialized the entity anew (and so clean).
            entity.ToBindable().MarkDirty();
        }

        /// <summary>
        /// Creates one item, bound to its record, for each record of the list's data source, unless
        /// the list is filled already.
        /// </summary>
        private static void Fill(object entity, IBindable bindable)
        {
            IList list = entity as IList;
            IEntityCollection collection = entity as IEntityCollection;
            IEnumerable records = bindable.DataSource as IEnumerable;
            if (list == null || collection == null || records == null || bindable.IsFilled)
            {
                return;
            }

            foreach (object record in records)
            {
                object item = Generator.CreateInstance(collection.GetItemType(), entity);
                item.ToBindable().Initialize(bindable.DataContext, record);
                list.Add(item);
            }
            bindable.MarkFilled();
        }

        private static object GetAdapter(object entity)
        {
            return entity is IBindable ? entity.ToBindable().BindingAdapter : null;
        }

        private static PropertyInfo GetAdapterProperty(object entity, PropertyInfo propertyInfo, out object adapter)
        {
            // The property is checked first: reading the adapter is itself an intercepted read.
            adapter = null;
            if (!IsEntityProperty(propertyInfo) || propertyInfo.GetIndexParameters().Length > 0)
            {
                return null;
            }
            adapter = GetAdapter(entity);
            return adapter == null ? null : adapter.GetType().GetProperty(propertyInfo.Name, BindingFlags.Public | BindingFlags.Instance);
        }
    }
}
