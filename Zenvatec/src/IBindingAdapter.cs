namespace Zenvatec
{
    /// <summary>
    /// Moves an entity's (or a list's) data between the object model and its data context.
    /// </summary>
    public interface IBindingAdapter
    {
        void CancelChanges();

        void Delete();

        void Fetch(object criteria);

        void Initialize(object boundEntity);

        void InitializeDataSource();

        void Refresh();

        void Update();
    }

    /// <summary>
    /// A binding adapter of a single entity.
    /// </summary>
    public interface IEntityBindingAdapter : IBindingAdapter
    {
    }

    /// <summary>
    /// A binding adapter of a list of entities: items added to or removed from the list get or lose
    /// their records.
    /// </summary>
    public interface ICollectionBindingAdapter : IBindingAdapter
    {
        void AddEntity(object entity);

        void DeleteEntity(object entity);
    }
}
