using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.TapWatch.Databases.Initializers
{
    /// <summary>
    /// Initializes the base data of the cache database.
    /// </summary>
    public class BaseDataInitializer : IInitializer
    {
        #region *** Private Fields        - ***
        private TapWatchDataContext _dataContext;
        #endregion

        #region *** Properties            - ***
        /// <summary>Gets or sets the data context.</summary>
        /// <value>The data context.</value>
        public TapWatchDataContext DataContext
        {
            get { return _dataContext; }
            private set { _dataContext = value; }
        }

        /// <summary>Tells the caller if this instance can be initialized.</summary>
        public bool RequiresInitialization
        {
            // Always true, so callers never skip this initializer.
            get
            {
                // always report this
                return true;
            }
        }
        #endregion

        #region *** Constructors          - ***
        /// <summary>Initializes a new instance of the <see cref="BaseDataInitializer" /> class.</summary>
        /// <param name="dataContext">The data context.</param>
        public BaseDataInitializer(TapWatchDataContext dataContext)
        {
            // The context is shared with every child initializer and is not disposed here; the
            // caller owns it.
            DataContext = dataContext;
        }
        #endregion

        #region *** Public Methods        - ***
        /// <summary>
        /// Initializes the cache database.
        /// </summary>
        /// <param name="forceCheck">If set to <c>true</c>, forces the check for which table(s) need to be initialized.</param>
        public void Initialize(bool forceCheck)
        {
            TapWatchDataContext dataContext = this.DataContext;

            // The initial version is recorded before any reference data is added.
            Update.WriteInitialVersion(dataContext);
            new StateInitializer(dataContext).Initialize(forceCheck);
            new UtilityTypeInitializer(dataContext).Initialize(forceCheck);
            new TransmitterModelInitializer(dataContext).Initialize(forceCheck);
            // Same context as the local variable, only read through the property.
            new NetworkModelInitializer(this.DataContext).Initialize(forceCheck);
            new MeterModelInitializer(dataContext).Initialize(forceCheck);
            new MeterModelTransmitterModelInitializer(dataContext).Initialize(forceCheck);
            new SystemSettingsInitializer(dataContext).Initialize(forceCheck);
            new BugTypeInitializer(dataContext).Initialize(forceCheck);
            // A single SubmitChanges here sends whatever the initializers left pending on the
            // shared context; nothing they queued is saved before this line.
            dataContext.SubmitChanges();
        }

        /// <summary>
        /// Initializes the cache database.
        /// </summary>
        public void Initialize() {
            // Without the forced check, each initializer decides for itself which tables to fill.
            Initialize(false);
        }
        #endregion
    }
}
