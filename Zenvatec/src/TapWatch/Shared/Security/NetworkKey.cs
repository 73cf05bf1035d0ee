using System;

namespace Zenvatec.TapWatch.Shared.Security
{
    /// <summary>
    /// The key of a network of properties: every access key is issued for one network.
    /// </summary>
    public class NetworkKey
    {
        public NetworkKey()
        {
        }

        public NetworkKey(Guid? id)
        {
            ID = id ?? Guid.Empty;
        }

        public Guid ID { get; set; }
    }
}
