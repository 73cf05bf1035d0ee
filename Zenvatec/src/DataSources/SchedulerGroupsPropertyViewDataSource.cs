/*
 * Builds a grid of every property in the cache database with its code, name, city, state, modem
 * number, IP address and the names of its groups. Group memberships are read in one joined query
 * and grouped by property in memory, so each row looks up its groups without another query. No row
 * handlers are attached, so edits in the grid are not written back.
 */
using System.Linq;
using Infragistics.Win.UltraWinDataSource;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.DataSources
{
    /// <summary>
    /// Grid source listing each property (by code, then name) with where its data logger is
    /// reached and the groups it belongs to; read only. The row tag holds the property ID.
    /// </summary>
    class SchedulerGroupsPropertyViewDataSource : UltraDataSource
    {
        public SchedulerGroupsPropertyViewDataSource()
        {
            this.Band.Columns.Add(Properties.Columns.SchedulerGroupsPropertyViewPropertyID, typeof(string));
            this.Band.Columns.Add(Properties.Columns.SchedulerGroupsPropertyViewSiteName, typeof(string));
            this.Band.Columns.Add(Properties.Columns.SchedulerGroupsPropertyViewCity, typeof(string));
            this.Band.Columns.Add(Properties.Columns.SchedulerGroupsPropertyViewState, typeof(string));
            this.Band.Columns.Add(Properties.Columns.SchedulerGroupsPropertyViewModemNumber, typeof(string));
            this.Band.Columns.Add(Properties.Columns.SchedulerGroupsPropertyViewIPAddress, typeof(string));
            this.Band.Columns.Add(Properties.Columns.SchedulerGroupsPropertyViewGroups, typeof(string));

            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                context.ObjectTrackingEnabled = false;
                // ToList runs the join before ToLookup. A lookup returns an empty sequence for a
                // missing key, so a property with no groups gets an empty Groups cell instead of
                // an error.
                var groupNames = (from pg in context.PropertyGroups
                                  join g in context.Groups on pg.GroupID equals g.ID
                                  select new { pg.PropertyID, g.Name }).ToList().ToLookup(x => x.PropertyID, x => x.Name);

                // Properties without a code are sorted by their name among the codes; ToList ends
                // the query before the rows are added.
                foreach (Property property in context.Properties.OrderBy(p => p.Code ?? p.Name).ToList())
                {
                    // Group names are sorted and joined: groups North and East give "East, North".
                    // A null IP address leaves that cell empty.
                    this.Rows.Add(new object[] {
                        property.Code,
                        property.Name,
                        property.City,
                        property.State,
                        property.DataLoggerModemNumber,
                        property.DataLoggerIPAddress == null ? null : property.DataLoggerIPAddress.ToString(),
                        string.Join(", ", groupNames[property.ID].OrderBy(n => n))
                        }).Tag = property.ID;
                }
            }
        }
    }
}
