/*
 * A drop-down held to its list that offers gateway counts from 1 up to the configured number of
 * supported networks. At runtime it preselects the active property's gateway count when one is
 * set.
 */
using System.ComponentModel;
using System.Data.Linq.Mapping;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Zenvatec;
using Zenvatec.Properties;

namespace Zenvatec.Combos
{
    public sealed class NumberOfGatewaysCombo : UltraComboEditor
    {
        //-- -- -- -- -- -- --
        // Constructors
        //-------------

        public NumberOfGatewaysCombo()
        {
            DropDownStyle = DropDownStyle.DropDownList;
            LimitToList = true;

            Populate();
        }

        void Populate()
        {
            // At design time the combo stays empty, so neither the settings nor the active
            // property are read.
            if (LicenseManager.UsageMode != LicenseUsageMode.Runtime)
                return;

            // Items.Add runs in the for-iterator before i++, so a setting of 3 gives items 1, 2
            // and 3, and a setting below 1 gives none. A stored gateway count of 2 then selects
            // index 1.
            for (int i = 1; i <= Settings.Default.NumberOfNetworksSupported; Items.Add(i,  i.ToString()), i++);

            // Update selection.
            if (Context.ActiveProperty != null && Context.ActiveProperty.NumberOfGateways.HasValue)
                base.SelectedIndex = (int)(Context.ActiveProperty.NumberOfGateways - 1);
        }
    }
}
