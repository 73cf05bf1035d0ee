using System.ComponentModel;
using System.Linq;
using Infragistics.Win.UltraWinEditors;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.Combos
{
    /// <summary>
    /// The bug types of the cache database, by name; each item's value is the bug type's ID.
    /// </summary>
    public class BugTypeCombo : UltraComboEditor
    {
        public BugTypeCombo()
        {
            Populate();
        }

        protected void Populate()
        {
            if (LicenseManager.UsageMode != LicenseUsageMode.Runtime)
                return;

            Items.Clear();
            using (TapWatchDataContext dc = Context.GetCacheDataContext())
            {
                dc.ObjectTrackingEnabled = false;
                var items = from b in dc.BugTypes orderby b.Name select new { b.ID, b.Name };
                foreach (var i in items)
                    Items.Add(i.ID, i.Name);
            }
        }
    }
}
