/*
 * Fills a combo with every meter model from MeterModel.ListByRdlId, ordered by name, behind a
 * blank first entry. Population runs only at runtime, so the designer shows an empty control.
 */
using System.ComponentModel;
using System.Linq;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.Combos
{
    /// <summary>
    /// MeterModel select combo box.
    /// </summary>
    public class MeterModelCombo : UltraComboEditor
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MeterModelCombo()
        {
            Populate();
        }
        /// <summary>
        /// Populate combo box.
        /// </summary>
        private void Populate()
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                DropDownStyle = DropDownStyle.DropDown;
                LimitToList = true;

                var items = 
                    from m in MeterModel.ListByRdlId.Values
                    orderby m.Name 
                    select new { m.ID, m.Name };
                // This null-valued blank item lets the user leave the model unset, while
                // LimitToList keeps typed text to listed entries.
                Items.Add(null, string.Empty);
                foreach (var i in items)
                    Items.Add(i.ID, i.Name);
            }
        }
    }
}
