using System;
using System.ComponentModel;
using System.Linq;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.Combos
{
    /// <summary>
    /// The properties of one network in the cache database, by name; each item's value is the
    /// property's ID.
    /// </summary>
    public class PropertyCombo : UltraComboEditor
    {
        public PropertyCombo()
        {
            DropDownStyle = DropDownStyle.DropDownList;
            LimitToList = true;
        }

        public void Populate(Guid networkKey)
        {
            if (LicenseManager.UsageMode != LicenseUsageMode.Runtime)
                return;

            Items.Clear();
            using (TapWatchDataContext dc = Context.GetCacheDataContext())
            {
                dc.ObjectTrackingEnabled = false;
                var items = from p in dc.Properties where p.NetworkKey == networkKey orderby p.Name select new { p.ID, p.Name };
                foreach (var i in items)
                    Items.Add(i.ID, i.Name);
            }
        }

        /// <summary>Empties the list and the selection.</summary>
        public void Clear()
        {
            Items.Clear();
            Value = null;
        }
    }
}
