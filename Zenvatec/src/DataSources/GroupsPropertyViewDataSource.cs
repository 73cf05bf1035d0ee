/*
 * Builds a grid data source with one row per group, ordered by name, holding an unchecked
 * selection flag and the group name. Each row's Tag carries the group's ID.
 */
using System.Linq;
using Zenvatec.TapWatch.Databases.DataEntities;
using Infragistics.Win.UltraWinDataSource;

namespace Zenvatec.DataSources
{
	class GroupsPropertyViewDataSource : UltraDataSource
	{
		public GroupsPropertyViewDataSource()
		{
            this.Band.Columns.Add(Properties.Columns.SchedulerGroupSelected, typeof(bool));
            this.Band.Columns.Add(Properties.Columns.GroupName, typeof(string));

            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                var query = from g in context.Groups orderby g.Name select g;
                // Rows are added inside the using block because the query runs only when
                // enumerated, which needs the open context.
                foreach (var c in query)
                {
                    this.Rows.Add(new object[] {
                        false,
                        c.Name
                        }).Tag = c.ID;
                }
            }
        } 
	}
}
