using System;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
    /// <summary>
    /// When a site's data first came into the cache database and when it was last brought up to
    /// date (TapWatchDataContext.SiteInformations, one per property).
    /// </summary>
    public class SiteInformation
    {
        public DateTime? LastDbInsert { get; set; }

        public DateTime? LastDbUpdate { get; set; }
    }
}
