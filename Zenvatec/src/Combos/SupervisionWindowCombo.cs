/*
 * A drop-down held to its list that offers supervision window values from the fixed set 24, 12, 8,
 * 6, 4, 3, 2 and 1. Only values no greater than a given maximum are listed, in descending order.
 * The constructor passes 24, so all eight values appear until Populate is called with another
 * maximum.
 */
using System.ComponentModel;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace Zenvatec.Combos
{
    public class SupervisionWindowCombo : UltraComboEditor
    {
        public SupervisionWindowCombo()
        {
            Populate(24);
        }

        public void Populate(uint max)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                // Clear the comboBox and add the items from the FA spec.
                Items.Clear();
                DropDownStyle = DropDownStyle.DropDownList;
                LimitToList = true;
                // With max 10, these checks add 8, 6, 4, 3, 2 and 1, and with max 0 the list stays
                // empty. No entry is selected afterward.
                if (24 <= max)
                {
                    Items.Add(24, "24");
                }
                if (12 <= max)
                {
                    Items.Add(12, "12");
                }
                if (8 <= max)
                {
                    Items.Add(8, "8");
                }
                if (6 <= max)
                {
                    Items.Add(6, "6");
                }
                if (4 <= max)
                {
                    Items.Add(4, "4");
                }
                if (3 <= max)
                {
                    Items.Add(3, "3");
                }
                if (2 <= max)
                {
                    Items.Add(2, "2");
                }
                if (1 <= max)
                {
                    Items.Add(1, "1");
                }

            }
        }
    }
}
