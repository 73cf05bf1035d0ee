using System;

namespace Zenvatec
{
    /// <summary>
    /// An entity or list bound through its binding adapter to a data source record (or records) of
    /// a data context, with its life-cycle flags.
    /// </summary>
    public interface IBindable
    {
        IBindingAdapter BindingAdapter { get; }

        /// <summary>
        /// The object the adapter works on: the generated entity itself.
        /// </summary>
        object BoundEntity { get; set; }

        object DataContext { get; }

        object DataSource { get; set; }

        bool IsDirty { get; }

        bool IsFilled { get; }

        bool IsNew { get; }

        void CancelChanges();

        void Delete();

        void Fetch(object criteria);

        void Initialize(object dataContext, object dataSource);

        void Initialize(object dataContext);

        void MarkClean();

        void MarkDirty();

        void MarkFilled();

        void MarkNotFilled();

        void MarkOld();

        void Refresh();

        void Update();

        event EventHandler<EventArgs> DataSourceChanged;
    }
}
