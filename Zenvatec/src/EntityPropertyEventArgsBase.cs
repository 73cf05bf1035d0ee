using System;
using System.Reflection;

namespace Zenvatec
{
    /// <summary>
    /// Base for the data of a property access on an entity: the entity, the property and the
    /// accessor's arguments.
    /// </summary>
    public abstract class EntityPropertyEventArgsBase : EventArgs
    {
        protected EntityPropertyEventArgsBase(object entity, PropertyInfo propertyInfo, object[] propertyArguments)
        {
            Entity = entity;
            PropertyInfo = propertyInfo;
            PropertyArguments = propertyArguments;
        }

        public object Entity { get; private set; }

        public object[] PropertyArguments { get; private set; }

        public PropertyInfo PropertyInfo { get; private set; }
    }

    public class PropertyReadEventArgs : EntityPropertyEventArgsBase
    {
        /// <summary>
        /// Raised after the getter has run, with the value the caller gets.
        /// </summary>
        public PropertyReadEventArgs(object entity, PropertyInfo propertyInfo, object returnValue, object[] propertyArguments) :
            base(entity, propertyInfo, propertyArguments)
        {
            ReturnValue = returnValue;
        }

        public object ReturnValue { get; private set; }
    }

    public class PropertyReadingEventArgs : EntityPropertyEventArgsBase
    {
        /// <summary>
        /// Raised before the getter runs; a non-null OverrideValue replaces what the caller gets.
        /// </summary>
        public PropertyReadingEventArgs(object entity, PropertyInfo propertyInfo, object overrideValue, object[] propertyArguments) :
            base(entity, propertyInfo, propertyArguments)
        {
            OverrideValue = overrideValue;
        }

        public object OverrideValue { get; set; }
    }

    public class PropertySetEventArgs : EntityPropertyEventArgsBase
    {
        /// <summary>
        /// Raised after the setter has run, with the value held before and the value passed in.
        /// </summary>
        public PropertySetEventArgs(object entity, PropertyInfo propertyInfo, object oldValue, object newValue, object[] propertyArguments) :
            base(entity, propertyInfo, propertyArguments)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object NewValue { get; private set; }

        public object OldValue { get; private set; }
    }

    public class PropertySettingEventArgs : EntityPropertyEventArgsBase
    {
        /// <summary>
        /// Raised before the setter runs, with the value held and the value passed in.
        /// </summary>
        public PropertySettingEventArgs(object entity, PropertyInfo propertyInfo, object overrideValue, object oldValue, object newValue, object[] propertyArguments) :
            base(entity, propertyInfo, propertyArguments)
        {
            OverrideValue = overrideValue;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object NewValue { get; private set; }

        public object OldValue { get; private set; }

        public object OverrideValue { get; set; }
    }
}
