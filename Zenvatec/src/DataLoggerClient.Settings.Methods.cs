/*
 * Reads and writes RdlConnectionMethod on the first SystemSettings row of the cache database, and
 * each call opens its own data context.
 */
using System.Linq;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec
{
    public static partial class DataLoggerClient
    {
        /// <summary>The connection method last chosen, kept in the cache database's system settings.</summary>
        public static string GetRdlConnectionMethod()
        {
            using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
            {
                SystemSettings systemSettings = dataContext.SystemSettings.FirstOrDefault();
                // Null when the table has no row.
                return systemSettings == null ? null : systemSettings.RdlConnectionMethod;
            }
        }

        public static void SetRdlConnectionMethod(string method)
        {
            using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
            {
                SystemSettings systemSettings = dataContext.SystemSettings.FirstOrDefault();
                // With no settings row nothing is stored and no row is created, so the choice is
                // lost.
                if (systemSettings == null) return;
                systemSettings.RdlConnectionMethod = method;
                // Submitted inside the using block, before the context is disposed.
                dataContext.SubmitChanges();
            }
        }
    }
}
