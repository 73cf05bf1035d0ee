using System;
using System.Data.Linq;
using Infragistics.Win.UltraWinDataSource;
using Zenvatec.Security;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.DataSources
{
    /// <summary>
    /// What the site data sources share when they save an edit of the active property.
    /// </summary>
    static class SiteDataChanges
    {
        /// <summary>
        /// The name on the key through which the user reaches the active property, for the
        /// CreatedBy and ModifiedBy of what the user saves.
        /// </summary>
        public static string UserName
        {
            get
            {
                AccessKey accessKey;
                if (SecurityClient.CanAccess(Context.ActiveProperty, out accessKey) && accessKey != null)
                    return accessKey.FullName;
                return SecurityClient.GetUsernameAndRoleName();
            }
        }

        /// <summary>
        /// Makes the change in a data context of the cache database and submits it; when it changed
        /// anything, marks the active property modified, so that the next sync publishes it. A
        /// failure is shown to the user, nothing of the change is saved, and the answer is false.
        /// </summary>
        public static bool Submit(Action<TapWatchDataContext> change)
        {
            try
            {
                bool changed;
                using (TapWatchDataContext context = Context.GetCacheDataContext())
                {
                    change(context);
                    ChangeSet changes = context.GetChangeSet();
                    changed = changes.Inserts.Count + changes.Updates.Count + changes.Deletes.Count > 0;
                    context.SubmitChanges();
                }
                if (changed)
                {
                    Context.IsPropertyModified = true;
                    Context.FlushPropertyModified();
                }
                return true;
            }
            catch (Exception ex)
            {
                TopMostMessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>The cell's text, or null for an empty cell.</summary>
        public static string Text(UltraDataRow row, string key)
        {
            object value = row[key];
            return value == DBNull.Value ? null : Convert.ToString(value);
        }
    }
}
