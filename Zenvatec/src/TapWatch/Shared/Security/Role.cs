using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenvatec.TapWatch.Shared.Security
{
    /// <summary>
    /// A role that an access key grants. The roles rank, from low to high: Takeover, ViewOnly,
    /// FieldTechnician, NetworkAdministrator, EvvimexAdministrator, GlobalAdministrator. Each role is
    /// one instance, so roles compare by reference; keys store the role's code.
    /// </summary>
    public sealed class Role
    {
        /// <summary>No role: a key without a role, or with a code that names none.</summary>
        public static readonly Role None = new Role(string.Empty, string.Empty, -1);
        public static readonly Role Takeover = new Role("T", "Takeover", 0);
        public static readonly Role ViewOnly = new Role("V", "View Only", 1);
        public static readonly Role FieldTechnician = new Role("F", "Field Technician", 2);
        public static readonly Role NetworkAdministrator = new Role("N", "RBC Administrator", 3);
        public static readonly Role EvvimexAdministrator = new Role("E", "EVVIMEX Tech Services", 4);
        public static readonly Role GlobalAdministrator = new Role("G", "Global Administrator", 5);

        /// <summary>The roles from low to high.</summary>
        public static readonly IList<Role> Roles = new[] { Takeover, ViewOnly, FieldTechnician, NetworkAdministrator, EvvimexAdministrator, GlobalAdministrator };

        private Role(string code, string name, int rank)
        {
            Code = code;
            Name = name;
            Rank = rank;
        }

        public string Code { get; private set; }

        public string Name { get; private set; }

        public int Rank { get; private set; }

        /// <summary>The role of a code, or None.</summary>
        public static Role GetRole(string code)
        {
            return Roles.FirstOrDefault(r => r.Code == code) ?? None;
        }

        public static bool operator <(Role left, Role right) { return left.Rank < right.Rank; }
        public static bool operator >(Role left, Role right) { return left.Rank > right.Rank; }
        public static bool operator <=(Role left, Role right) { return left.Rank <= right.Rank; }
        public static bool operator >=(Role left, Role right) { return left.Rank >= right.Rank; }

        public override string ToString()
        {
            return Name;
        }
    }
}
