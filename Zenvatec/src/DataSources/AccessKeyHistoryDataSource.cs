/*
 * Builds a grid source of the access key history in the cache database. The constructor declares
 * eight columns, then adds one row per history entry, newest first, and tags each row with the
 * entry's ID. All property history rows are read in one query and matched to each entry in memory,
 * so the database is not queried once per entry. No row handlers are attached, so edits in the
 * grid are not written back.
 */
using System;
using System.Linq;
using Infragistics.Win.UltraWinDataSource;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.DataSources
{
    /// <summary>
    /// The keys made on this system, newest first: holder, role, network (its company name),
    /// notes, when made, expiry, whether a takeover key, and the properties that it was limited to.
    /// </summary>
    class AccessKeyHistoryDataSource : UltraDataSource
    {
        public AccessKeyHistoryDataSource()
        {
            // Rows are filled by position, so these columns must stay in the same order as the
            // values of each row below; a change to one needs the same change to the other.
            Band.Columns.Add(Properties.Columns.AccessKeyHistoryName, typeof(string));
            Band.Columns.Add(Properties.Columns.AccessKeyHistoryRole, typeof(string));
            Band.Columns.Add(Properties.Columns.AccessKeyHistoryNetwork, typeof(string));
            Band.Columns.Add(Properties.Columns.AccessKeyHistoryNotes, typeof(string));
            Band.Columns.Add(Properties.Columns.AccessKeyHistoryCreated, typeof(DateTime));
            Band.Columns.Add(Properties.Columns.AccessKeyHistoryExpires, typeof(DateTime));
            Band.Columns.Add(Properties.Columns.AccessKeyHistoryIsTakeover, typeof(bool));
            Band.Columns.Add(Properties.Columns.AccessKeyHistoryProperties, typeof(string));

            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                // The whole property history table is loaded once here and filtered per entry in
                // memory.
                var properties = context.AccessKeyPropertyHistories.ToList();
                foreach (AccessKeyHistory history in context.AccessKeyHistories.OrderByDescending(h => h.Created))
                {
                    // Created and Expires are converted to local time, and a missing value leaves
                    // the cell empty. The property names are sorted and joined with commas: names
                    // B and A give "A, B", and an entry with none gives an empty string.
                    Rows.Add(new object[] {
                        history.FullName,
                        Role.GetRole(history.Role).Name,
                        history.CompanyName,
                        history.Notes,
                        history.Created.HasValue ? (object)history.Created.Value.ToLocalTime() : null,
                        history.Expires.HasValue ? (object)history.Expires.Value.ToLocalTime() : null,
                        history.IsTakeover,
                        string.Join(", ", properties.Where(p => p.AccessKeyID == history.ID).Select(p => p.PropertyName).OrderBy(n => n))
                    }).Tag = history.ID;
                }
            }
        }
    }
}
