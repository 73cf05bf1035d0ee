/*
 * Combo box that takes its column layout from a presentation looked up by the base type of the
 * bound data source. The data-source constructor resolves the presentation and hooks the layout
 * handler before DataSource is assigned, so the handler is already in place when the grid
 * initializes its layout. In that handler, each presentation field sizes or hides its column and
 * can claim the value and display members. The parameterless constructor sets none of this up.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zenvatec.Presentation.Windows
{
    public class Combo : Infragistics.Win.UltraWinGrid.UltraCombo
    {
        #region Fields (2) 

        private PresentationBase _presentation;
        private IProviderCatalog _providerCatalog;

        #endregion Fields 

        #region Constructors (2) 

        public Combo()
        {
            
        }

        public Combo(IProviderCatalog providerCatalog, object dataSource)
        {
            InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(Combo_InitializeLayout);

            ProviderCatalog = providerCatalog;

            // The lookup key is the base type of the data source's runtime type, not that type
            // itself.
            Presentation = ProviderCatalog.PresentationProvider.GetInstance(dataSource.GetType().BaseType);

            DataSource = dataSource;

            LimitToList = true;
        }

        #endregion Constructors 

        #region Properties (2) 

        public PresentationBase Presentation
        {
            get { return _presentation; }
            set { _presentation = value; }
        }

        public IProviderCatalog ProviderCatalog
        {
            get { return _providerCatalog; }
            set { _providerCatalog = value; }
        }

        #endregion Properties 

        #region Methods (1) 

        // Private Methods (1) 

        private void Combo_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            foreach (PresentationField field in Presentation.Fields)
            {
				// Columns are looked up by field name in the first band, so each presentation
				// field needs a matching column there.
				Infragistics.Win.UltraWinGrid.UltraGridColumn column = e.Layout.Bands[0].Columns[field.Name];

                // Sizes map to fixed pixel widths, for example Medium gives 175. Any other size
                // leaves the grid's default width.
                switch (field.Size)
                {
                    case FieldSize.Tiny:
						column.Width = 60;
                        break;
                    case FieldSize.Small:
						column.Width = 90;
                        break;
                    case FieldSize.Medium:
						column.Width = 175;
                        break;
                    case FieldSize.Large:
						column.Width = 300;
                        break;
                    case FieldSize.Huge:
						column.Width = 750;
                        break;
                }

                // If several fields carry the same flag, the last one in Presentation.Fields order
                // wins, and the same holds for DisplayMember.
                if (field.IsSelectionValueMember)
                {
                    ValueMember = field.Name;
                }

                if (field.IsSelectionDisplayMember)
                {
                    DisplayMember = field.Name;
                }

                column.Hidden = !field.IsShownInSelection;
            }
        }
        #endregion Methods 
    }
}
