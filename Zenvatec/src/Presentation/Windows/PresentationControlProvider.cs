using System;

namespace Zenvatec.Presentation.Windows
{
    /// <summary>
    /// Gives a list its presentation control: a Grid with the presentation registered for the
    /// list's type, which saves (and deletes) through the list it shows.
    /// </summary>
    public class PresentationControlProvider : IPresentationControlProvider
    {
        private readonly IProviderCatalog providerCatalog;

        public PresentationControlProvider(IProviderCatalog providerCatalog)
        {
            this.providerCatalog = providerCatalog;
        }

        public IPresentationControl GetInstance(Type entityType, object dataContext, Func<object> getDataSource, bool shouldPerformFetch)
        {
            return GetInstance(entityType, dataContext, getDataSource, shouldPerformFetch, null);
        }

        public IPresentationControl GetInstance(Type entityType, object dataContext, Func<object> getDataSource, bool shouldPerformFetch, object criteria)
        {
            PresentationBase presentation = providerCatalog.PresentationProvider.GetInstance(entityType);
            Grid grid = null;
            grid = new Grid(providerCatalog, presentation, dataContext, presentation.Caption ?? entityType.Name, entityType.FullName,
                () => grid.DataSource.ToBindable().Update(), () => grid.DataSource.ToBindable().Delete(), getDataSource, shouldPerformFetch, criteria);
            return grid;
        }
    }
}
