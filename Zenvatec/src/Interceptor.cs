using System;
using Zenvatec.Proxy;

namespace Zenvatec
{
    /// <summary>
    /// Defines an interceptor that raises the reading, setting and calling events of an entity
    /// around each intercepted property access or method call
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Requires several branching statements")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Checked eariler in calling method (source file Interceptor.cs)")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object,System.Object)", Justification = "Only a debugging string")]
    [CLSCompliant(true)]
    public class Interceptor : IInterceptor
    {
        /// <summary>
        /// Intercepts a call on the proxied entity and raises the matching events
        /// </summary>
        /// <param name="invocation">Invocation that is being intercepted</param>
        /// <param name="args">Arguments passed to the intercepted call</param>
        /// <returns>Value returned by the call or the override value supplied by a handler</returns>
        public virtual object Intercept(IInvocation invocation, params object[] args)
        {
            object returnValue = null;

            bool isGetter = false;
            bool isSetter = false;
            bool isMethod = false;

            // Only the first four characters are compared, case-sensitively, so get_ and set_ must
            // match exactly. A name shorter than four characters is compared whole and can only be
            // treated as a method.
            string name = invocation.Method.Name.Length >= 4 ? invocation.Method.Name.Substring(0, 4) : invocation.Method.Name;

            // Names starting with add_, remove_ or Raise fall into none of the three kinds. They
            // proceed without raising any event.
            if (string.Compare(name, "get_", false) == 0)
                isGetter = true;
            else if (string.Compare(name, "set_", false) == 0)
                isSetter = true;
            else if (!invocation.Method.Name.StartsWith("add_") && !invocation.Method.Name.StartsWith("remove_") && !invocation.Method.Name.StartsWith("Raise"))
                isMethod = true;

            // The proxy must implement IEntity, or this cast throws before any event is raised.
            IEntity entity = (IEntity)invocation.Proxy;

            // the method was a getter or setter or a method
            object oldValue = null;
            PropertyReadingEventArgs propertyReadingEventArgs;
            PropertySettingEventArgs propertySettingEventArgs;
            MethodCallingEventArgs methodCallingEventArgs = null;

            if (isGetter)
            {
                propertyReadingEventArgs = new PropertyReadingEventArgs(invocation.Proxy, invocation.PropertyInfo, null, args);
                entity.RaisePropertyReading(invocation.Proxy, propertyReadingEventArgs);
                returnValue = propertyReadingEventArgs.OverrideValue;
            }
            else if (isSetter)
            {
                // The old value is read before the setting event, so both the Setting and Set
                // events report the value held before the write.
                oldValue = invocation.PropertyInfo.GetValue(invocation.Proxy, null);
                propertySettingEventArgs = new PropertySettingEventArgs(invocation.Proxy, invocation.PropertyInfo, null, oldValue, args[0], args);
                entity.RaisePropertySetting(invocation.Proxy, propertySettingEventArgs);
                returnValue = propertySettingEventArgs.OverrideValue;
            }
            else if (isMethod)
            {
                methodCallingEventArgs = new MethodCallingEventArgs(invocation.Proxy, invocation.Method, null, args);
                entity.RaiseMethodCalling(invocation.Proxy, methodCallingEventArgs);
                returnValue = methodCallingEventArgs.OverrideValue;
            }

            // Proceed runs unless a method-calling handler set Cancel. An override only replaces
            // what the underlying member returns.
            bool cancelled = methodCallingEventArgs != null && methodCallingEventArgs.Cancel;
            object proceedValue = cancelled ? null : invocation.Proceed(args);

            // A null override means none was given, so Proceed's result is kept. This is also the
            // path for add_, remove_ and Raise calls.
            if (returnValue != null)
                proceedValue = returnValue;

            if (isGetter)
            {
                entity.RaisePropertyRead(invocation.Proxy, new PropertyReadEventArgs(invocation.Proxy, invocation.PropertyInfo, proceedValue, args));
            }
            else if (isSetter)
            {
                // The Set event reports args[0], the value that was passed in, not any override.
                entity.RaisePropertySet(invocation.Proxy, new PropertySetEventArgs(invocation.Proxy, invocation.PropertyInfo, oldValue, args[0], args));
            }
            else if (isMethod && !cancelled)
            {
                entity.RaiseMethodCalled(invocation.Proxy, new MethodCalledEventArgs(invocation.Proxy, invocation.Method, proceedValue, args));
            }
            
            return proceedValue;
        }
    }
}
