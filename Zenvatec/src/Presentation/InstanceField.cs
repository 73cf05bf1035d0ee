/*
 * A hidden system field whose value is the component itself, typed as T.
 */
namespace Zenvatec.Presentation
{
    public class InstanceField<T> : PresentationField
    {
        public InstanceField()
            : base()
        {
            this.Group = PresentationFieldGroup.System;
            this.Name = "Instance";
            this.DisplayName = "Instance";
            this.Size = FieldSize.Medium;
            this.ComponentType = typeof(T);
            this.PropertyType = typeof(T);
            // The getter casts the component to T, so a component of another type throws
            // InvalidCastException.
            this.Getter = component => (T)component;
            this.SetDisplay(false, false, false, true, false);
        }
    }
}
