using System;
using System.Linq;
using Infragistics.Win.UltraWinDataSource;
using Zenvatec.Security;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Shared.Security;
using AccessKey = Zenvatec.TapWatch.Databases.DataEntities.AccessKey;

namespace Zenvatec.DataSources
{
    /// <summary>
    /// The access keys of the cache database by name: holder, role, network (its company name),
    /// network and system keys, notes, expiry and the properties that a key is limited to. A key
    /// that the grid deletes is deleted from the cache database, and the user's keys are loaded
    /// again.
    /// </summary>
    class AccessKeyDataSource : UltraDataSource
    {
        public AccessKeyDataSource()
        {
            RowDeleted += AccessKeyDataSource_RowDeleted;

            Band.Columns.Add(Properties.Columns.AccessKeyName, typeof(string));
            Band.Columns.Add(Properties.Columns.AccessKeyRole, typeof(string));
            Band.Columns.Add(Properties.Columns.AccessKeyNetwork, typeof(string));
            Band.Columns.Add(Properties.Columns.AccessKeyNetworkKey, typeof(Guid));
            Band.Columns.Add(Properties.Columns.AccessKeySystemKey, typeof(Guid));
            Band.Columns.Add(Properties.Columns.AccessKeyNotes, typeof(string));
            Band.Columns.Add(Properties.Columns.AccessKeyExpires, typeof(DateTime));
            Band.Columns.Add(Properties.Columns.AccessKeyProperties, typeof(string));

            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                var properties = context.AccessKeyProperties.ToList();
                foreach (AccessKey key in context.AccessKeys.OrderBy(k => k.FullName))
                {
                    Rows.Add(new object[] {
                        key.FullName,
                        Role.GetRole(key.Role).Name,
                        key.CompanyName,
                        key.NetworkKey,
                        key.SystemKey,
                        key.Notes,
                        key.Expires.HasValue ? (object)key.Expires.Value.ToLocalTime() : null,
                        string.Join(", ", properties.Where(p => p.AccessKeyID == key.ID).Select(p => p.PropertyName).OrderBy(n => n))
                    }).Tag = key.ID;
                }
            }
        }

        private static void AccessKeyDataSource_RowDeleted(object sender, RowDeletedEventArgs e)
        {
            Guid id = (Guid)e.Row.Tag;
            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                // The database deletes the key's property rows with it.
                AccessKey key = context.AccessKeys.FirstOrDefault(k => k.ID == id);
                if (key == null) return;
                context.AccessKeys.DeleteOnSubmit(key);
                context.SubmitChanges();
            }
            SecurityClient.RaiseSecurityContextChanged();
            SecurityClient.LoadAccessKeys();
        }
    }
}
