using System;

namespace Zenvatec.TapWatch.Shared.Security
{
    /// <summary>A property that an access key is limited to.</summary>
    public class AccessKeyProperty
    {
        public AccessKeyProperty()
        {
        }

        public AccessKeyProperty(Guid id, string name)
        {
            ID = id;
            Name = name;
        }

        public Guid ID { get; set; }

        public string Name { get; set; }
    }
}
