/*
 * A drop-down held to its list that offers the networks granted by the security client's access
 * keys. Each entry shows a company name and carries its network key as its value. An extra UNKNOWN
 * entry is keyed by an empty Guid. The list fills only at runtime, is sorted ascending, and then
 * selects its first entry.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DotRas;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Zenvatec;
using Zenvatec.Security;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Databases.Properties;
using Zenvatec.TapWatch.LoggerWare.PgDatabase;

namespace Zenvatec.Combos
{
    public class PropertyNetworkCombo : UltraComboEditor
    {
        //-- -- -- -- -- -- --
        // Constructors
        //-------------

        public PropertyNetworkCombo()
        {
            DropDownStyle = DropDownStyle.DropDownList;
            LimitToList = true;

            Populate();
        }

        void Populate()
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                Items.Clear();
                
                // Populate the list with the networks of the access keys
                var keyNames = SecurityClient.AccessKeys.OrderBy(k => k.CompanyName).Select(k => new { k.NetworkKey, k.CompanyName }).DistinctBy(k => k.NetworkKey);
                // DistinctBy keeps the first key for each network after ordering by company name,
                // so a network shared by several companies shows the company whose name comes
                // first alphabetically.
                foreach (var key in keyNames)
                {
                    Items.Add(key.NetworkKey, key.CompanyName);
                }
                Items.Add(Guid.Empty, "UNKNOWN");

                // Sorting covers every entry, including UNKNOWN, so index 0 below is the first
                // entry after sorting rather than the first one added.
                SortStyle = ValueListSortStyle.Ascending;
                base.SelectedIndex = 0;
            }
        }
    }
}
