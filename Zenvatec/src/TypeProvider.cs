using System;
using System.Collections.Generic;

namespace Zenvatec
{
    /// <summary>
    /// Gives a new T for an entity type, of the type registered for it.
    /// </summary>
    public class TypeProvider<T> where T : class
    {
        private readonly Dictionary<Type, Type> instanceTypes = new Dictionary<Type, Type>();

        /// <summary>
        /// A new instance of the type registered for the entity type, or null when none is.
        /// </summary>
        public T GetInstance(Type entityType)
        {
            Type instanceType;
            if (instanceTypes.TryGetValue(entityType, out instanceType))
            {
                return (T)Activator.CreateInstance(instanceType);
            }
            return null;
        }

        public void Register(Type entityType, Type instanceType)
        {
            instanceTypes[entityType] = instanceType;
        }
    }
}
