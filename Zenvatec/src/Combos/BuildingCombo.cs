/*
 * Fills a drop-down with buildings, read once at construction from the cached data context and
 * ordered by name, each item holding the building ID as its value and its name as its text. The
 * propertyID captured by the constructor limits the list to one property's buildings.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.Combos
{
    /// <summary>
    /// Building select combo box.
    /// </summary>
    public class BuildingCombo : UltraComboEditor
    {
        /// <summary>
        /// Stays Guid.Empty for the parameterless constructor, so the query then matches only
        /// buildings whose PropertyID is Guid.Empty.
        /// </summary>
        private readonly Guid propertyID;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BuildingCombo()
        {
            Populate();
        }
        /// <summary>
        /// Constructor used to filter building by propertyID.
        /// </summary>
        public BuildingCombo(Guid propertyID)
        {
            this.propertyID = propertyID;
            Populate();
        }
        /// <summary>
        /// Populate combo box, filtered by propertyID.
        /// </summary>
        private void Populate()
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                DropDownStyle = DropDownStyle.DropDownList;
                LimitToList = true;

                using (TapWatchDataContext dc = Context.GetCacheDataContext())
                {
                    // The list is only read, so change tracking is turned off.
                    dc.ObjectTrackingEnabled = false;
                    var items = from b in dc.Buildings where b.PropertyID == propertyID orderby b.Name select new { b.ID, b.Name };
                    foreach (var i in items)
                        Items.Add(i.ID, i.Name);
                }
            }
        }
    }
}
