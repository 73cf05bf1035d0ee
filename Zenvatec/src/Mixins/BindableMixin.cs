/*
 * A binding state holder for an entity. Initialize looks up an adapter for BoundEntity's type
 * through ApplicationContext and keeps it. Delete, CancelChanges, Fetch, Refresh and Update pass
 * through to the adapter when there is one. Every method in that group except Delete then calls
 * MarkClean, even with no adapter. MarkClean and MarkDirty set IsDirty and raise the shared
 * PresentationContext.ContextChanged delegate. The IsNew and IsFilled flags only change through
 * their Mark methods.
 */
using System;

namespace Zenvatec.Mixins
{
    [Serializable]
    public class BindableMixin : IBindable
    {
        private IBindingAdapter bindingAdapter;
        private object dataSource;        

        public BindableMixin() 
        {
            // New until MarkOld is called; nothing else here clears it.
            this.IsNew = true; 
        }

        public IBindingAdapter BindingAdapter 
        {
            get { return this.bindingAdapter; }
            private set { this.bindingAdapter = value; }
        }

        public object BoundEntity { get; set; }

        public object DataContext { get; private set; }

        public object DataSource
        {
            get { return this.dataSource; }
            set 
            {
                // DataSourceChanged fires on every assignment, even when the value is unchanged.
                dataSource = value;
                if (DataSourceChanged != null)
                {
                    DataSourceChanged(this, new EventArgs());
                }
            }
        }

        public bool IsDirty { get; private set; }

        public bool IsFilled { get; private set; }

        public bool IsNew { get; private set; }
        
        public void Delete()
        {
            if (this.BindingAdapter != null)
            {
                // Unlike the other adapter operations, Delete leaves IsDirty as it is.
                this.BindingAdapter.Delete();
            }
        }

        public void CancelChanges()
        {
            if (this.BindingAdapter != null)
            {
                this.BindingAdapter.CancelChanges();
            }
            // The stored values are back, so nothing is left to save.
            MarkClean();
        }

        public void Fetch(object criteria)
        {
            if (this.BindingAdapter != null)
            {
                this.BindingAdapter.Fetch(criteria);
            }
            MarkClean();
        }

        /// <summary>
        /// Requires BoundEntity to be set first. An entity type with no adapter still takes the
        /// data context and data source.
        /// </summary>
        public void Initialize(object dataContext, object dataSource)
        {
            // GetEntityType is called on BoundEntity directly, so a null BoundEntity fails here
            // before anything is assigned.
            var adapter = ApplicationContext.ProviderCatalog.BindingAdapterProvider.GetInstance(this.BoundEntity.GetEntityType());
            if (adapter != null)
            {
                adapter.Initialize(this.BoundEntity);
            }
            // Assigned even when null, which drops any adapter from an earlier call.
            this.BindingAdapter = adapter;
            // DataSource is set before DataContext, so DataSourceChanged handlers still see the
            // earlier DataContext.
            this.DataSource = dataSource;
            this.DataContext = dataContext;
        }

        public void Initialize(object dataContext)
        {
            // When no adapter is found, this overload leaves DataContext, BindingAdapter and
            // DataSource unchanged.
            var adapter = ApplicationContext.ProviderCatalog.BindingAdapterProvider.GetInstance(this.BoundEntity.GetEntityType());
            if (adapter != null)
            {
                this.DataContext = dataContext;
                adapter.Initialize(this.BoundEntity);
                this.BindingAdapter = adapter;
            }
        }

        public void MarkClean()
        {
            this.IsDirty = false;
            // Raised on each call, even when IsDirty already held this value, with this mixin as
            // sender.
            if (ApplicationContext.PresentationContext.ContextChanged != null)
            {
                ApplicationContext.PresentationContext.ContextChanged(this, new EventArgs());
            }
        }

        public void MarkDirty()
        {
            this.IsDirty = true;
            if (ApplicationContext.PresentationContext.ContextChanged != null)
            {
                ApplicationContext.PresentationContext.ContextChanged(this, new EventArgs());
            }
        }

        public void MarkFilled()
        {
            // No ContextChanged notification here, unlike MarkClean and MarkDirty.
            this.IsFilled = true;
        }

        public void MarkNotFilled()
        {
            this.IsFilled = false;
        }

        public void MarkOld()
        {
            this.IsNew = false;
        }

        public void Refresh()
        {
            if (this.BindingAdapter != null)
            {
                this.BindingAdapter.Refresh();
            }
            MarkClean();
        }

        public void Update()
        {
            if (this.BindingAdapter != null)
            {
                this.BindingAdapter.Update();
            }
            MarkClean();
        }

        public event EventHandler<EventArgs> DataSourceChanged;
    }
}
