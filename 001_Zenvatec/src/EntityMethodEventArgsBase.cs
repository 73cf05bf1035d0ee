using Zenvatec.Mixins;
using System.Reflection;

namespace Zenvatec
{
    public class MethodCalledEventArgs : EntityMethodEventArgsBase
    {
        /// <summary>
        /// Raised after the method has run, so the return value is final and read-only.
        /// </summary>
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
        /// <summary>
        /// Raised before the method runs; handlers may set Cancel or replace OverrideValue to
        /// change what the caller gets back.
        /// </summary>
        public MethodCallingEventArgs(object entity, MethodInfo methodInfo, object overrideValue, object[] methodArguments) : 
            base(entity, methodInfo, methodArguments)
        {
            this.OverrideValue = overrideValue;
        }

        public bool Cancel { get; set; }
        
        public object OverrideValue { get; set; }
    }
}
