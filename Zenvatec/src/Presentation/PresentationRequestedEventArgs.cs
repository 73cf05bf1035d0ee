namespace Zenvatec.Presentation
{
    using System;

    /// <summary>
    /// Provides data for <see cref="IPresentationProvider.PresentationRequested"/> events.
    /// </summary>
    public class PresentationRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PresentationRequestedEventArgs"/> class.
        /// </summary>
        /// <param name="presentationEntityType">Type of the input entity.</param>
        /// <param name="getEntityToPresent">A function the resulting method will call to get what should be presented.</param>
        /// <param name="dataContext">The data context of what should be presented.</param>
        /// <param name="shouldExecuteFetch">Whether the desired data should be fetched.</param>
        /// <param name="criteria">Extra parameters for the presentation.</param>
        /// <param name="navigationGroup">The name of the navigation group desired by the requesting component.</param>
        /// <param name="location">The <see cref="DockingLocation"/> desired by the requesting component.</param>
        /// <param name="otherEntitiesToPresent">Other entities that can be presented in the same presentation.</param>
        public PresentationRequestedEventArgs(Type presentationEntityType, Func<Object> getEntityToPresent, Object dataContext, Boolean shouldExecuteFetch, Object criteria, String navigationGroup, DockingLocation location, params Object[] otherEntitiesToPresent)
        {
            // Arguments are stored unchanged and without validation. Any reference argument may be
            // null.
            this.PresentationEntityType = presentationEntityType;
            // The delegate is only stored here, and the entity is obtained when a handler calls
            // it.
            this.GetEntityToPresent = getEntityToPresent;
            this.DataContext = dataContext;
            this.ShouldExecuteFetch = shouldExecuteFetch;
            this.Criteria = criteria;
            this.NavigationGroup = navigationGroup;
            this.Location = location;
            // With no extra arguments, params yields an empty array rather than null. For example,
            // passing two extra entities gives an array of length 2. Only an explicit null
            // argument stores null.
            this.OtherEntitiesToPresent = otherEntitiesToPresent;
        }

        /// <summary>
        /// Gets or sets custom criteria that will be returned to the server in order to fetch the appropriate data.
        /// </summary>
        /// <value>The custom criteria to be used in the fetching process.</value>
        public Object Criteria { get; set; }

        /// <summary>
        /// Gets or sets the data context associated with the bindable object instance.  If the
        /// data context is <see cref="DataContext.Current"/>, then the current edit session
        /// will be associated with this control and it is up to the user to Accept the changes
        /// when he/she is done editing.  Otherwise, the data context will be whatever this
        /// property was previously set to, unless they <see cref="Zenvatec.IDataSource.Save"/> was called.
        /// Then it will default to <see cref="DataContext.Current"/>.
        /// </summary>
        /// <value>The data context where this bindable object is going to stick around.</value>
        public Object DataContext { get; set; }

        /// <summary>
        /// Gets a flag indicating the whether fetching should be performed.
        /// </summary>
        public Boolean ShouldExecuteFetch { get; set; }

        /// <summary>
        /// Gets a delegate that will obtain the entity to present.
        /// </summary>
        public Func<Object> GetEntityToPresent { get; set; }

        /// <summary>
        /// Gets the <see cref="DockingLocation"/> desired by the requesting component.
        /// </summary>
        public DockingLocation Location { get; set; }

        /// <summary>
        /// Gets the name of the navigation group desired by the requesting component.
        /// </summary>
        public String NavigationGroup { get; set; }

        /// <summary>
        /// Gets any other entities desired to be presented.
        /// </summary>
        public Object[] OtherEntitiesToPresent { get; set; }

        /// <summary>
        /// Gets type of available entity to be presented.
        /// </summary>
        public Type PresentationEntityType { get; set; }
    }
}
