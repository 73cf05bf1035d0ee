using System;
using Castle.DynamicProxy;

namespace Zenvatec
{
    /// <summary>
    /// Views of a generated entity (or collection) through the framework's interfaces, and its place
    /// in the hierarchy.
    /// </summary>
    public static class EntityExtensions
    {
        /// <summary>
        /// The entity's own type: the proxied class of a generated entity.
        /// </summary>
        public static Type GetEntityType(this object entity)
        {
            return ProxyUtil.GetUnproxiedType(entity);
        }

        public static INestable GetParent(this object entity)
        {
            return entity.ToNestable().Parent;
        }

        /// <summary>
        /// The nearest ancestor that is a T, or null when there is none.
        /// </summary>
        public static T GetParent<T>(this object entity) where T : class
        {
            INestable parent = entity.ToNestable().Parent;
            while (parent != null && !(parent is T))
            {
                parent = parent.Parent;
            }
            return parent as T;
        }

        /// <summary>
        /// False for null.
        /// </summary>
        public static bool Implements(this object entity, Type type)
        {
            return type.IsInstanceOfType(entity);
        }

        public static IBindable ToBindable(this object entity)
        {
            return (IBindable)entity;
        }

        public static INestable ToNestable(this object entity)
        {
            return (INestable)entity;
        }

        public static IRuleable ToRuleable(this object entity)
        {
            return (IRuleable)entity;
        }
    }
}
