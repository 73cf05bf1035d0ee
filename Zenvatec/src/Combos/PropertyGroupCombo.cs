using System.ComponentModel;
using System.Linq;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.Combos
{
    /// <summary>
    /// The property groups of the cache database, by name; each item's value is the group's ID.
    /// </summary>
    public class PropertyGroupCombo : UltraComboEditor
    {
        public PropertyGroupCombo()
        {
            if (LicenseManager.UsageMode != LicenseUsageMode.Runtime)
                return;

            using (TapWatchDataContext dc = Context.GetCacheDataContext())
            {
                dc.ObjectTrackingEnabled = false;
                var items = from g in dc.Groups orderby g.Name select new { g.ID, g.Name };
                foreach (var i in items)
                    Items.Add(i.ID, i.Name);
            }
        }
    }
}
