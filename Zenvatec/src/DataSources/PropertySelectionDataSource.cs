using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinDataSource;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.DataSources
{
    /// <summary>
    /// Grid source for assigning properties to groups: every property (by code, then name) with an
    /// IsSelected check box that is set when the property is in all of the groups, clear when in
    /// none, and empty (DBNull, left as it is when applied) when in some. The row tag holds the
    /// property ID; GroupIDs are the groups that the choices are applied to.
    /// </summary>
    class PropertySelectionDataSource : UltraDataSource
    {
        public PropertySelectionDataSource(List<Guid> groupIDs)
        {
            this.GroupIDs = groupIDs;

            this.Band.Columns.Add("IsSelected", typeof(bool));
            this.Band.Columns.Add(Properties.Columns.SchedulerGroupsPropertyViewPropertyID, typeof(string));
            this.Band.Columns.Add(Properties.Columns.SchedulerGroupsPropertyViewSiteName, typeof(string));

            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                context.ObjectTrackingEnabled = false;
                var memberships = context.PropertyGroups.Where(pg => groupIDs.Contains(pg.GroupID))
                    .Select(pg => new { pg.PropertyID, pg.GroupID }).ToList()
                    .GroupBy(pg => pg.PropertyID).ToDictionary(g => g.Key, g => g.Select(pg => pg.GroupID).Distinct().Count());

                var query = from p in context.Properties orderby p.Code ?? p.Name select new { p.ID, p.Code, p.Name };
                foreach (var property in query)
                {
                    int count;
                    memberships.TryGetValue(property.ID, out count);
                    object isSelected = count == groupIDs.Count ? true : count == 0 ? false : (object)null;
                    this.Rows.Add(new object[] { isSelected, property.Code, property.Name }).Tag = property.ID;
                }
            }
        }

        public List<Guid> GroupIDs { get; private set; }
    }
}
