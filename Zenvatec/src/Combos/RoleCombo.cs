using System.ComponentModel;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Combos
{
    /// <summary>
    /// The roles that a key can be made for; each item's value is the role's code.
    /// </summary>
    public class RoleCombo : UltraComboEditor
    {
        /// <summary>
        /// Lists the roles from the lowest to the highest given, both included.
        /// </summary>
        public void Populate(Role lowest, Role highest)
        {
            if (LicenseManager.UsageMode != LicenseUsageMode.Runtime)
                return;

            Items.Clear();
            foreach (Role role in Role.Roles)
            {
                if (role >= lowest && role <= highest)
                    Items.Add(role.Code, role.Name);
            }
        }
    }
}
