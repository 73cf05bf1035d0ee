using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Zenvatec.TapWatch.Shared.Security
{
    /// <summary>
    /// An access key: a role on a network (limited to some of its properties, or to all when none
    /// are listed) for a person, made for one installation's system key, until it expires.
    /// </summary>
    public class AccessKey : KeyBase<AccessKey>
    {
        public AccessKey()
        {
            Role = Role.None;
            Properties = new List<AccessKeyProperty>();
        }

        /// <summary>The key that a cache database row holds.</summary>
        public AccessKey(Zenvatec.TapWatch.Databases.DataEntities.AccessKey key) : this()
        {
            FullName = key.FullName;
            Company = key.CompanyName;
            Notes = key.Notes;
            Expires = key.Expires;
            Role = Role.GetRole(key.Role);
            IsTakeoverKey = Role == Role.Takeover;
            AllowIpConnect = key.AllowIpConnect;
            NetworkKey = new NetworkKey(key.NetworkKey);
            SystemKey = new SystemKey(key.SystemKey);
            foreach (var property in key.AccessKeyProperties)
                Properties.Add(new AccessKeyProperty(property.PropertyID, property.PropertyName));
        }

        public string FullName { get; set; }

        /// <summary>The network's name.</summary>
        public string Company { get; set; }

        public string Notes { get; set; }

        public DateTime? Expires { get; set; }

        [XmlIgnore]
        public Role Role { get; set; }

        /// <summary>The role as the file keeps it: its code.</summary>
        [XmlElement("Role")]
        public string RoleCode
        {
            get { return Role.Code; }
            set { Role = Role.GetRole(value); }
        }

        public bool IsTakeoverKey { get; set; }

        public bool? AllowIpConnect { get; set; }

        public NetworkKey NetworkKey { get; set; }

        public SystemKey SystemKey { get; set; }

        public List<AccessKeyProperty> Properties { get; set; }
    }
}
