using System.ComponentModel;
using System.Linq;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Zenvatec.Security;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Combos
{
    /// <summary>
    /// The networks that the user governs: those of the user's network administrator keys and
    /// higher, by name, after a blank first item. Each item's value is the network key.
    /// </summary>
    public class GovernedNetworkCombo : UltraComboEditor
    {
        public GovernedNetworkCombo()
        {
            Populate();
        }

        void Populate()
        {
            if (LicenseManager.UsageMode != LicenseUsageMode.Runtime)
                return;

            Items.Clear();
            Items.Add(null, string.Empty);
            var networks = SecurityClient.AccessKeys
                .Where(k => Role.GetRole(k.Role) >= Role.NetworkAdministrator)
                .OrderBy(k => k.CompanyName)
                .Select(k => new { k.NetworkKey, k.CompanyName })
                .DistinctBy(k => k.NetworkKey);
            foreach (var network in networks)
                Items.Add(network.NetworkKey, network.CompanyName);
        }
    }
}
