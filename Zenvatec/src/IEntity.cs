using System;

namespace Zenvatec
{
    /// <summary>
    /// An entity whose property reads, property writes and method calls are reported, before and
    /// after, by the Interceptor through these Raise methods and events.
    /// </summary>
    public interface IEntity
    {
        void RaiseMethodCalled(object sender, MethodCalledEventArgs e);

        void RaiseMethodCalling(object sender, MethodCallingEventArgs e);

        void RaisePropertyRead(object sender, PropertyReadEventArgs e);

        void RaisePropertyReading(object sender, PropertyReadingEventArgs e);

        void RaisePropertySet(object sender, PropertySetEventArgs e);

        void RaisePropertySetting(object sender, PropertySettingEventArgs e);

        event EventHandler<MethodCalledEventArgs> MethodCalled;

        event EventHandler<MethodCallingEventArgs> MethodCalling;

        event EventHandler<PropertyReadEventArgs> PropertyRead;

        event EventHandler<PropertyReadingEventArgs> PropertyReading;

        event EventHandler<PropertySetEventArgs> PropertySet;

        event EventHandler<PropertySettingEventArgs> PropertySetting;
    }
}
