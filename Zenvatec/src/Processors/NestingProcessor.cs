using System.Collections;
using System.Reflection;

namespace Zenvatec.Processors
{
    /// <summary>
    /// Keeps the object model's hierarchy: an item added to a collection gets the collection as its
    /// parent and loses it when removed, and an entity set on a property gets the owner as parent.
    /// </summary>
    public class NestingProcessor : ProcessorBase
    {
        public override void ItemAdded(IList collection, object item)
        {
            if (item is INestable && collection is INestable)
            {
                item.ToNestable().SetParent(collection.ToNestable());
            }
        }

        public override void ItemRemoved(IList collection, object item)
        {
            if (item is INestable && item.GetParent() == collection)
            {
                item.ToNestable().SetParent(null);
            }
        }

        public override void PropertySet(object entity, PropertyInfo propertyInfo, object oldValue, object newValue, object[] propertyArguments)
        {
            if (IsEntityProperty(propertyInfo) && newValue is INestable && entity is INestable)
            {
                newValue.ToNestable().SetParent(entity.ToNestable());
            }
        }
    }
}
