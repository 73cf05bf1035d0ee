/*
 * Implements a property descriptor whose behavior comes entirely from delegates assigned after
 * construction. Getter supplies values, Setter makes the property writable, and Resetter makes it
 * resettable. Name, display name, component type and property type are fixed by the constructor,
 * and no attributes are attached.
 */
using System;

namespace Zenvatec.Presentation
{
    public class PropertyDescriptor : System.ComponentModel.PropertyDescriptor
    {
        private readonly Type _componentType;
        private readonly string _displayName;
        private readonly Type _propertyType;
        private Func<object, object> _getter;
        private Action<object> _resetter;
        private Action<object, object> _setter;

        public PropertyDescriptor(string name, string displayName, Type componentType, Type propertyType)
            : base(name, new Attribute[] { })
        {
            _displayName = displayName;
            _componentType = componentType;
            _propertyType = propertyType;
        }

        public override System.Type ComponentType
        {
            get { return _componentType; }
        }

        public override string DisplayName
        {
            get { return _displayName; }
        }

        public Func<object, object> Getter
        {
            get { return _getter; }
            set { _getter = value; }
        }

        public override bool IsReadOnly
        {
            // Read-only status is recomputed on each read, so assigning a Setter after
            // construction turns a read-only descriptor into a writable one.
            get { return Setter == null; }
        }

        public override Type PropertyType
        {
            get { return _propertyType; }
        }

        public Action<object> Resetter
        {
            get { return _resetter; }
            set { _resetter = value; }
        }

        public Action<object, object> Setter
        {
            get { return _setter; }
            set { _setter = value; }
        }

        public override bool CanResetValue(object component)
        {
            return Resetter != null;
        }

        public override object GetValue(object component)
        {
            // Without a Getter the property reads as null instead of failing.
            if (Getter != null)
            {
                return Getter(component);
            }
            else
            {
                return null;
            }
        }

        public override void ResetValue(object component)
        {
            // Callers must check CanResetValue first, because with no Resetter assigned this
            // invocation throws a NullReferenceException.
            Resetter(component);
        }

        public override void SetValue(object component, object value)
        {
            Setter(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Returning false means designers and serializers never treat the value as changed
            // from its default.
            return false;
        }
    }
}
