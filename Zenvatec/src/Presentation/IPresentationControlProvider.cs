using System;

namespace Zenvatec.Presentation
{
    /// <summary>
    /// Gives the presentation control that shows an entity type's data.
    /// </summary>
    public interface IPresentationControlProvider
    {
        IPresentationControl GetInstance(Type entityType, object dataContext, Func<object> getDataSource, bool shouldPerformFetch);

        IPresentationControl GetInstance(Type entityType, object dataContext, Func<object> getDataSource, bool shouldPerformFetch, object criteria);
    }
}
