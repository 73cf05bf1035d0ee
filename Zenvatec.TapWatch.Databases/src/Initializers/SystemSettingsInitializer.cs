/*
 * Makes sure at least one SystemSettings row exists, creating one with its Initialize values when
 * the table is empty.
 */
using System.Linq;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.TapWatch.Databases.Initializers
{
    public class SystemSettingsInitializer : IInitializer
    {

        public SystemSettingsInitializer(TapWatchDataContext dataContext)
        {
            DataContext = dataContext;
        }

        public TapWatchDataContext DataContext { get; private set; }


        /// <summary>
        /// Always reports true, because Initialize(bool) checks for an existing row itself, so
        /// repeated runs change nothing.
        /// </summary>
        public bool RequiresInitialization
        {
            get { return true; }
        }

        public void Initialize()
        {
            Initialize(false);
        }

        /// <summary>
        /// forceCheck is never read, so both overloads behave the same.
        /// </summary>
        public void Initialize(bool forceCheck)
        {
            var dataContext = DataContext;

            var systemSettings = dataContext.SystemSettings.FirstOrDefault();
            if (systemSettings == null)
            {
                systemSettings = new SystemSettings();
                systemSettings.Initialize();
                dataContext.SystemSettings.InsertOnSubmit(systemSettings);
                dataContext.SubmitChanges();
            }
        }
    }
}
