using System;
using System.ComponentModel;
using System.Linq;
using Infragistics.Win.UltraWinListView;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.Combos
{
    /// <summary>
    /// The properties of one network in the cache database, by name, each with a check box; an
    /// item's Key is the property's ID.
    /// </summary>
    public class PropertyCheckList : UltraListView
    {
        public PropertyCheckList()
        {
            View = UltraListViewStyle.List;
            ViewSettingsList.CheckBoxStyle = CheckBoxStyle.CheckBox;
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
                    Items.Add(i.ID.ToString(), i.Name);
            }
        }
    }
}
