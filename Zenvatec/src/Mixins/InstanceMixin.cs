/*
 * Gives each mixin a new Guid at construction, exposed read-only as InstanceID.
 */
using System;

namespace Zenvatec.Mixins
{
    [Serializable]
    public class InstanceMixin : IInstance
    {
        public Guid InstanceID 
        {
            get { return instanceID; }
        }
        
        private Guid instanceID = Guid.NewGuid();
    }
}
