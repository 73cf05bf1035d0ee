using System;
using System.Linq;
using Infragistics.Win.UltraWinDataSource;
using Zenvatec.Security;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.DataSources
{
    /// <summary>
    /// The properties of the cache database that the user's keys reach, by name: name, code, city,
    /// state, network (its company name on the user's keys), the data logger's modem number, the
    /// latest check-in and when last modified. A property that the grid deletes is deleted from the
    /// cache database with everything of its site.
    /// </summary>
    class PropertyListDataSource : UltraDataSource
    {
        public PropertyListDataSource()
        {
            RowDeleted += PropertyListDataSource_RowDeleted;

            Band.Columns.Add(Properties.Columns.PropertyListSiteName, typeof(string));
            Band.Columns.Add(Properties.Columns.PropertyListPropertyID, typeof(string));
            Band.Columns.Add(Properties.Columns.PropertyListCity, typeof(string));
            Band.Columns.Add(Properties.Columns.PropertyListState, typeof(string));
            Band.Columns.Add(Properties.Columns.PropertyListNetwork, typeof(string));
            Band.Columns.Add(Properties.Columns.PropertyListModemNumber, typeof(string));
            Band.Columns.Add(Properties.Columns.PropertyListCheckinLatest, typeof(DateTime));
            Band.Columns.Add(Properties.Columns.PropertyListModified, typeof(DateTime));

            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                context.ObjectTrackingEnabled = false;
                foreach (Property property in context.Properties.OrderBy(p => p.Name))
                {
                    if (!SecurityClient.CanAccess(property.ID, property.NetworkKey))
                        continue;
                    AccessKey networkKey = SecurityClient.AccessKeys.FirstOrDefault(k => k.NetworkKey == property.NetworkKey);
                    Rows.Add(new object[] {
                        property.Name,
                        property.Code,
                        property.City,
                        property.State,
                        networkKey == null ? null : networkKey.CompanyName,
                        property.DataLoggerDialNumber,
                        property.CheckinLatest.HasValue ? (object)property.CheckinLatest.Value.ToLocalTime() : null,
                        property.Modified.HasValue ? (object)property.Modified.Value.ToLocalTime() : null
                    }).Tag = property.ID;
                }
            }
        }

        private static void PropertyListDataSource_RowDeleted(object sender, RowDeletedEventArgs e)
        {
            Guid id = (Guid)e.Row.Tag;
            Property.Delete(id, Program.ApplicationConnectionSettings);
            if (Context.ActivePropertyID == id)
                Context.ActiveProperty = null;
        }
    }
}
