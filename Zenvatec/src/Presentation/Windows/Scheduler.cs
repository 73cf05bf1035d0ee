namespace Zenvatec.Presentation.Windows
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinSchedule;
    using ApplicationContext = Zenvatec.ApplicationContext;

    /// <summary>
    /// Displays a schedule in month view.
    /// </summary>
    /// <seealso cref="System.Windows.Forms.UserControl" />
    /// <seealso cref="Zenvatec.Presentation.IPresentationControl" />
    public partial class Scheduler : UserControl, IPresentationControl
    {
        /// <summary>
        /// Plain backing fields for the IPresentationControl members. Nothing is validated, so null
        /// is accepted for every reference.
        /// </summary>
        private Boolean isDirty;
        private Object criteria;
        private Object dataContext;
        private Action deleteAction;
        private Func<Object> getDataSource;
        private Icon icon;
        private bool shouldPerformFetch = false;
        private String key;
        private PresentationBase presentation;
        private IProviderCatalog providerCatalog;
        private String title;
        private Action updateAction;

        /// <summary>
        /// Initializes a new instance of the <see cref="Scheduler"/> class.
        /// </summary>
        /// <param name="providerCatalog">The provider catalog.</param>
        /// <param name="presentation">The presentation.</param>
        /// <param name="dataContext">The data context.</param>
        /// <param name="title">The title.</param>
        /// <param name="key">The unique key for caching.</param>
        /// <param name="updateAction">The update action.</param>
        /// <param name="deleteAction">The delete action.</param>
        /// <param name="getDataSource">The get data source.</param>
        /// <param name="shouldPerformFetch">If true the initial data fetches automatically.</param>
        /// <param name="criteria">Custom criteria that will be available through the <see cref="IBindable.Criteria"/> property.</param>
        public Scheduler(IProviderCatalog providerCatalog, PresentationBase presentation, Object dataContext, String title, String key, Action updateAction, Action deleteAction, Func<Object> getDataSource, Boolean shouldPerformFetch, Object criteria)
        {
            // Designer-created controls must exist before Initialize stores the settings that the
            // rest of the control relies on.
            this.InitializeComponent();

            // Initialize is public, so the same settings can be applied again later without
            // building a new control.
            this.Initialize(providerCatalog, presentation, dataContext, title, key, updateAction, deleteAction, getDataSource, shouldPerformFetch, criteria);
        }

        /// <summary>
        /// Gets or sets custom criteria that will be returned to the server in order to fetch the appropriate data.
        /// </summary>
        /// <value>The custom criteria to be used in the fetching process.</value>
        public Object Criteria
        {
            get { return this.criteria; }
            set { this.criteria = value; }
        }

        /// <summary>
        /// Gets or sets the data context associated with the bindable object instance.  If the
        /// data context is <see cref="DataContext.Current"/>, then the current edit session
        /// will be associated with this control and it is up to the user to Accept the changes
        /// when he/she is done editing.  Otherwise, the data context will be whatever this
        /// property was previously set to, unless they <see cref="Zenvatec.IDataSource.Save"/> was called.
        /// Then it will default to <see cref="DataContext.Current"/>.
        /// </summary>
        /// <value>The data context where this bindable object is going to stick around.</value>
        public Object DataContext
        {
            get { return this.dataContext; }
            set { this.dataContext = value; }
        }

        /// <summary>
        /// Gets or sets the delete action.
        /// </summary>
        /// <value>A method to call when this data needs to be deleted from persistence.</value>
        public Action DeleteAction
        {
            get { return this.deleteAction; }
            set { this.deleteAction = value; }
        }

        /// <summary>
        /// Gets or sets the method to call when the data source needs to be built.
        /// </summary>
        /// <value>A method that returns an object that can be databound.</value>
        public Func<Object> GetDataSource
        {
            get { return this.getDataSource; }
            set { this.getDataSource = value; }
        }

        /// <summary>
        /// Gets or sets the icon associated with the presentation.
        /// </summary>
        /// <value>The icon associated with the presentation.</value>
        public Icon Icon
        {
            get { return this.icon; }
            set { this.icon = value; }
        }

        /// <summary>
        /// Gets a flag indicating that the object has pending changes.
        /// </summary>
        /// <value><c>true</c> if this instance has pending changes; otherwise, <c>false</c>.</value>
        public Boolean IsDirty
        {
            get { return this.isDirty; }
            private set { this.isDirty = value; }
        }

        /// <summary>
        /// Gets or sets a unique identifier for the control used for caching.
        /// </summary>
        /// <value>The unique identifier for the control used for caching.</value>
        public String Key
        {
            get { return this.key; }
            set { this.key = value; }
        }

        /// <summary>
        /// Gets the presentation that this control was added to.
        /// </summary>
        /// <value>The presentation that this control was added to.</value>
        public PresentationBase Presentation
        {
            get { return this.presentation; }
            // Only Initialize assigns the presentation, so it can change only when Initialize is
            // called again.
            private set { this.presentation = value; }
        }

        /// <summary>
        /// Gets or sets provider catalog that provides the right IDataSource to use when fetching content.
        /// </summary>
        /// <value>The provider catalog.</value>
        /// <seealso cref="IProviderCatalog"/>
        public IProviderCatalog ProviderCatalog
        {
            get { return this.providerCatalog; }
            set { this.providerCatalog = value; }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public String Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        /// <summary>
        /// Gets or sets the update action.
        /// </summary>
        /// <value>A method to call when this data needs to be updated in persistence.</value>
        public Action UpdateAction
        {
            get { return this.updateAction; }
            set { this.updateAction = value; }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="providerCatalog">The provider catalog.</param>
        /// <param name="presentation">The presentation.</param>
        /// <param name="dataContext">The data context.</param>
        /// <param name="title">The title.</param>
        /// <param name="key">The unique identifier for caching.</param>
        /// <param name="updateAction">The update action.</param>
        /// <param name="deleteAction">The delete action.</param>
        /// <param name="getDataSource">The get data source.</param>
        /// <param name="shouldPerformFetch">If true the initial data fetches automatically.</param>
        /// <param name="criteria">The criteria.</param>
        public void Initialize(IProviderCatalog providerCatalog, PresentationBase presentation, Object dataContext, String title, String key, Action updateAction, Action deleteAction, Func<Object> getDataSource, Boolean shouldPerformFetch, Object criteria)
        {
            this.ProviderCatalog = providerCatalog;
            this.Presentation = presentation;
            this.DataContext = dataContext;
            this.Title = title;
            this.Key = key;
            this.UpdateAction = updateAction;
            this.DeleteAction = deleteAction;
            this.GetDataSource = getDataSource;
            this.ShouldPerformFetch = shouldPerformFetch;
            this.Criteria = criteria;

            // Every call to Initialize adds one more subscription, so calling it twice attaches
            // the handler twice.
            ApplicationContext.PresentationContext.RefreshRequested += PresentationContext_RefreshRequested;
        }

        private static void PresentationContext_RefreshRequested(Object sender, PresentationContextRefreshRequestedEventArgs e)
        {
        }

        private void ultraCalendarInfo1_AfterCloseAppointmentDialog(Object sender, AppointmentEventArgs e)
        {

        }

        /// <summary>
        /// The appointment bindings are configured at Load rather than in the constructor, so they
        /// apply to the data bound once the control is shown.
        /// </summary>
        private void Scheduler_Load(Object sender, EventArgs e)
        {
            // Using this control as the binding context means currency and position come from this
            // control's BindingContext.
            this.ultraCalendarInfo1.DataBindingsForAppointments.BindingContextControl = this;
            // Members are matched by name against properties of the bound appointment objects.
            // Renaming a property on those objects requires the same change here.
            this.ultraCalendarInfo1.DataBindingsForAppointments.SubjectMember = "Subject";
            this.ultraCalendarInfo1.DataBindingsForAppointments.DescriptionMember = "Description";
            this.ultraCalendarInfo1.DataBindingsForAppointments.StartDateTimeMember = "Start";
            this.ultraCalendarInfo1.DataBindingsForAppointments.EndDateTimeMember = "End";
            // The all-day and reminder members map flags on each bound object onto the
            // appointment's all-day and reminder settings.
            this.ultraCalendarInfo1.DataBindingsForAppointments.AllDayEventMember = "IsAllDayEvent";
            this.ultraCalendarInfo1.DataBindingsForAppointments.ReminderEnabledMember = "IsReminderEnabled";
            this.ultraCalendarInfo1.DataBindingsForAppointments.ReminderIntervalMember = "ReminderInterval";
        }

        /// <summary>
        /// This value is stored from the constructor argument through Initialize.
        /// </summary>
        public Boolean ShouldPerformFetch
        {
            get { return this.shouldPerformFetch; }
            set { this.shouldPerformFetch = value; }
        }
    }
}
