/*
 * Event hub for an entity's method calls and property access. Each Raise method invokes its
 * matching event, if any handler is attached, passing on the caller's sender and args unchanged.
 * RaisePropertySet also feeds INotifyPropertyChanged so data binding sees set values.
 */
using System;
using System.ComponentModel;

namespace Zenvatec.Mixins
{
    [Serializable]
    public class EntityMixin : IEntity, INotifyPropertyChanged
    {
        /// <summary>
        /// The sender is forwarded rather than replaced with this mixin, so handlers see whatever
        /// object the caller names.
        /// </summary>
        public void RaiseMethodCalled(object sender, MethodCalledEventArgs e)
        {
            if (MethodCalled != null)
            {
                MethodCalled(sender, e);
            }
        }

        public void RaiseMethodCalling(object sender, MethodCallingEventArgs e)
        {
            if (MethodCalling != null)
            {
                // Handlers get the same args object, so any Cancel or OverrideValue they set is
                // readable by the caller once this returns.
                MethodCalling(sender, e);
            }
        }

        public void RaisePropertyRead(object sender, PropertyReadEventArgs e)
        {
            if (PropertyRead != null)
            {
                PropertyRead(sender, e);
            }
        }

        public void RaisePropertyReading(object sender, PropertyReadingEventArgs e)
        {
            if (PropertyReading != null)
            {
                PropertyReading(sender, e);
            }
        }

        /// <summary>
        /// PropertyChanged is raised after any attached PropertySet handlers.
        /// </summary>
        public void RaisePropertySet(object sender, PropertySetEventArgs e)
        {
            if (PropertySet != null)
            {
                PropertySet(sender, e);
            }
            if (PropertyChanged != null)
            {
                // The name comes from e.PropertyInfo, so a set event needs a non-null PropertyInfo
                // whenever PropertyChanged has subscribers.
                PropertyChanged(sender, new PropertyChangedEventArgs(e.PropertyInfo.Name));
            }
        }

        public void RaisePropertySetting(object sender, PropertySettingEventArgs e)
        {
            if (PropertySetting != null)
            {
                PropertySetting(sender, e);
            }
        }

        public event EventHandler<MethodCalledEventArgs> MethodCalled;
        public event EventHandler<MethodCallingEventArgs> MethodCalling;
        public event EventHandler<PropertyReadEventArgs> PropertyRead;
        public event EventHandler<PropertyReadingEventArgs> PropertyReading;
        public event EventHandler<PropertySetEventArgs> PropertySet;
        public event EventHandler<PropertySettingEventArgs> PropertySetting;
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
