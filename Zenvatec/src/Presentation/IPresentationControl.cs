using System;
using System.Drawing;

namespace Zenvatec.Presentation
{
    /// <summary>
    /// A control that shows an entity's (or a list's) data through its presentation.
    /// </summary>
    public interface IPresentationControl
    {
        object Criteria { get; set; }

        object DataContext { get; set; }

        Action DeleteAction { get; set; }

        Func<object> GetDataSource { get; set; }

        Icon Icon { get; set; }

        bool IsDirty { get; }

        /// <summary>
        /// The unique key of the control, also its tab's key.
        /// </summary>
        string Key { get; set; }

        PresentationBase Presentation { get; }

        IProviderCatalog ProviderCatalog { get; set; }

        bool ShouldPerformFetch { get; set; }

        string Title { get; set; }

        Action UpdateAction { get; set; }

        void Initialize(IProviderCatalog providerCatalog, PresentationBase presentation, object dataContext, string title, string key, Action updateAction, Action deleteAction, Func<object> getDataSource, bool shouldPerformFetch, object criteria);
    }
}
