/*
 * User control that shows an entity's fields on a first "Detail" tab and each related list of the
 * presentation on a further tab. Initialize stores the settings, makes sure the data source is
 * initialized and, when asked, fetched, then builds a FieldBrowser with the same settings. It then
 * asks the provider catalog for one control per PresentationList, feeding each a data source
 * derived from the parent's. Two focus handlers move keyboard focus to the first control of the
 * active or newly selected tab.
 */
#region

using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace Zenvatec.Presentation.Windows
{
    public partial class Detail : UserControl , IPresentationControl
    {
        #region members
        #region Constructors
        public Detail(IProviderCatalog providerCatalog, PresentationBase presentation, object dataContext, string title,
                      string key, Action updateAction, Action deleteAction, Func<object> getDataSource, bool shouldPerformFetch, object criteria)
        {
            // Must run first so tabControl exists before Initialize adds tabs to it.
            InitializeComponent();
            Initialize(providerCatalog, presentation, dataContext, title, key, updateAction, deleteAction, getDataSource, shouldPerformFetch, criteria);
        }
        #endregion
        #region Properties

        public FieldBrowser FieldBrowser { get; set; }

        public object Criteria { get; set; }

        public object DataContext { get; set; }

        public Action DeleteAction { get; set; }

        public Func<object> GetDataSource { get; set; }

        public Icon Icon { get; set; }

        /// <summary>
        /// Reflects only the field tab; the list tabs are not consulted.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return this.FieldBrowser.IsDirty;
            }
        }

        public string Key { get; set; }

        public PresentationBase Presentation { get; private set; }

        public IProviderCatalog ProviderCatalog { get; set; }

        public bool ShouldPerformFetch { get; set; }

        public string Title { get; set; }

        public Action UpdateAction { get; set; }
        #endregion
        #region Public Methods
        public void Initialize(IProviderCatalog providerCatalog, PresentationBase presentation, object dataContext, string title,
                               string key, Action updateAction, Action deleteAction, Func<object> getDataSource, bool shouldPerformFetch, object criteria)
        {
            ProviderCatalog = providerCatalog;
            Presentation = presentation;
            DataContext = dataContext;
            Title = title;
            Key = key;
            UpdateAction = updateAction;
            DeleteAction = deleteAction;
            GetDataSource = getDataSource;
            ShouldPerformFetch = shouldPerformFetch;
            Criteria = criteria;
  
            Dock = DockStyle.Fill;

            // The data source is requested once here and the result is captured by every list
            // lambda below.
            var dataSource = GetDataSource();
            // A source that is already filled is shown as it is; otherwise it is initialized with
            // DataContext, and Fetch runs only after that and only when ShouldPerformFetch is
            // true.
            if (!dataSource.ToBindable().IsFilled)
            {
                dataSource.ToBindable().Initialize(DataContext);
                if (ShouldPerformFetch)
                {
                    dataSource.ToBindable().Fetch(Criteria);
                }
            }
            FieldBrowser = new FieldBrowser(ProviderCatalog, Presentation, DataContext, Title, Key, UpdateAction, DeleteAction, GetDataSource, ShouldPerformFetch, Criteria);
            // Added before the list tabs, so the field browser is always the first tab, with key
            // and caption both "Detail".
            tabControl.Tabs.Add("Detail", "Detail").TabPage.Controls.Add(FieldBrowser);

            foreach (PresentationList presentationList in Presentation.Lists)
            {
                // The child's data is computed from the captured parent source each time the child
                // control asks for it, not once here.
                Func<object> instanceGetDataSource = () => presentationList.GetDataSource(dataSource);
                // The child is requested by its data source type with shouldPerformFetch false and
                // null criteria.
                IPresentationControl control =
                    ProviderCatalog.PresentationControlProvider.GetInstance(presentationList.DataSourceType, DataContext,                        
                                                                            instanceGetDataSource, false, null);
                // The control's own Key and Title become the tab's key and caption; the cast
                // throws if the provider returns something that is not a Control.
                tabControl.Tabs.Add(control.Key, control.Title).TabPage.Controls.Add((Control)control);
            }
            
            // Wired to Enter, so focus is pushed into the active tab whenever this control becomes
            // active within its form.
            this.Enter += new EventHandler(Detail_GotFocus);
        }

        
        public void Detail_GotFocus(object sender, EventArgs e)
        {
          // An empty tab page leaves focus where it is.
          if (tabControl.ActiveTab.TabPage.Controls.Count > 0)
          {
            tabControl.ActiveTab.TabPage.Controls[0].Select();
          }
        }

        /// <summary>
        /// Runs while the switch is still pending and selects the first control on the incoming tab
        /// (e.Tab), so focus lands inside it; empty pages are skipped.
        /// </summary>
        private void tabControl_SelectedTabChanging(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangingEventArgs e)
        {
          if (e.Tab.TabPage.Controls.Count > 0)
          {
            e.Tab.TabPage.Controls[0].Select();
          }
        }

        #endregion
        #endregion
    }
}
