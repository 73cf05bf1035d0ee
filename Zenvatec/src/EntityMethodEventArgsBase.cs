/*
 * Event data for a reflected method call on an entity. The abstract base holds the entity, its
 * MethodInfo and the argument array, each set once in the constructor and read-only afterwards.
 * MethodCalledEventArgs adds the fixed return value for after a call. MethodCallingEventArgs adds
 * Cancel and OverrideValue for before a call.
 */
using Zenvatec.Mixins;
using System.Reflection;

namespace Zenvatec
{
    /// <summary>
    /// Base for the data of a method call on an entity: the entity, the method and its arguments.
    /// </summary>
    public abstract class EntityMethodEventArgsBase : System.EventArgs
    {
        protected EntityMethodEventArgsBase(object entity, MethodInfo methodInfo, object[] methodArguments)
        {
            Entity = entity;
            MethodInfo = methodInfo;
            // The array reference is stored as passed, so changes to its elements stay visible to
            // the caller and to every handler.
            MethodArguments = methodArguments;
        }

        public object Entity { get; private set; }

        public object[] MethodArguments { get; private set; }

        public MethodInfo MethodInfo { get; private set; }
    }

    public class MethodCalledEventArgs : EntityMethodEventArgsBase
    {
        public MethodCalledEventArgs(object entity, MethodInfo methodInfo, object returnValue, object[] methodArguments) :
            base(entity, methodInfo, methodArguments)
        {
            this.returnValue = returnValue;
        }
        
        private readonly object returnValue;

        public object ReturnValue 
        {
            get { return returnValue; }
        }
    }

    public class MethodCallingEventArgs : EntityMethodEventArgsBase
    {
        public MethodCallingEventArgs(object entity, MethodInfo methodInfo, object overrideValue, object[] methodArguments) : 
            base(entity, methodInfo, methodArguments)
        {
            this.OverrideValue = overrideValue;
        }

        /// <summary>
        /// Cancel and OverrideValue are writable, unlike the base data, so a handler can change
        /// them after the args are built.
        /// </summary>
        public bool Cancel { get; set; }
        
        public object OverrideValue { get; set; }
    }
}
