using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinDataSource;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.DataSources
{
    /// <summary>
    /// Grid source for assigning groups to properties: every group by name with an IsSelected
    /// check box that is set when all of the properties are in the group, clear when none is, and
    /// empty (DBNull, left as it is when applied) when some are. The row tag holds the group ID;
    /// PropertyIDs are the properties that the choices are applied to.
    /// </summary>
    class GroupSelectionDataSource : UltraDataSource
    {
        public GroupSelectionDataSource(List<Guid> propertyIDs)
        {
            this.PropertyIDs = propertyIDs;

            this.Band.Columns.Add("IsSelected", typeof(bool));
            this.Band.Columns.Add(Properties.Columns.GroupName, typeof(string));

            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                context.ObjectTrackingEnabled = false;
                var memberships = context.PropertyGroups.Where(pg => propertyIDs.Contains(pg.PropertyID))
                    .Select(pg => new { pg.PropertyID, pg.GroupID }).ToList()
                    .GroupBy(pg => pg.GroupID).ToDictionary(g => g.Key, g => g.Select(pg => pg.PropertyID).Distinct().Count());

                var query = from g in context.Groups orderby g.Name select new { g.ID, g.Name };
                foreach (var group in query)
                {
                    int count;
                    memberships.TryGetValue(group.ID, out count);
                    object isSelected = count == propertyIDs.Count ? true : count == 0 ? false : (object)null;
                    this.Rows.Add(new object[] { isSelected, group.Name }).Tag = group.ID;
                }
            }
        }

        public List<Guid> PropertyIDs { get; private set; }
    }
}
