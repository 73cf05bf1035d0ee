using System.ComponentModel;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace Zenvatec.Combos
{
    public class RadioCombo : UltraComboEditor
    {
        /// <summary>
        /// The numeric values are what a saved radio kind maps to, so keep them stable.
        /// </summary>
        public enum RadioKinds
        {
            EchoStream = 0,
            FA = 1
        }

        public RadioCombo()
        {
            DropDownStyle = DropDownStyle.DropDownList;
            LimitToList = true;

            // First item in the list is the item selected by default.  Therefore
            // we always insert "EchoStream" first, to command it as the default.
            Populate();
        }

        void Populate()
        {
            // Skipped in the designer so the form designer does not fill or select items.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                Items.Clear();
                this.Items.Add(RadioKinds.EchoStream);
                this.Items.Add(RadioKinds.FA);
                base.SelectedIndex = 0;
            }
        }
    }
}
