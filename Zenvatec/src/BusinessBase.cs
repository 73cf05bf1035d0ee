using System;
using System.Reflection;
using Zenvatec.Rules;
using System.ComponentModel;

namespace Zenvatec
{
	/// <summary>
	/// Provides common services for reading, setting, and proxing object calls within a business domain.
	/// </summary>
	/// <remarks>
	/// Business entities must explicitly inherit from this class.
	/// </remarks>
	[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance" )]
    [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface" )]
	public abstract partial class BusinessBase : IEntity, INotifyPropertyChanged, IBindable, IInstance, INestable, IObservable, IRuleable, IDataErrorInfo
	{
		#region Member Variables

		private IBindingAdapter bindingAdapter;
		private readonly Guid instanceID = Guid.NewGuid();

		#endregion

		#region Property Definitions

		/// <summary>
		/// Represents the binding adapter of the bound entity.
		/// </summary>
		/// <remarks>
		/// This property is used by the IBindingAdapterProvider to determine what data
		/// adapter to access through the data adapter instance property.
		/// </remarks>
		public IBindingAdapter BindingAdapter { get; private set; }

        public object BoundEntity { get; set; }

        public object DataContext { get; private set; }

        private object dataSource;
		public object DataSource
		{
			get
			{
				return this.dataSource;
			}
			set
			{
				this.dataSource = value;

                if( DataSourceChanged != null )
                {
                    DataSourceChanged( this, new EventArgs() );
                }
			}
		}

		public bool IsDirty { get; private set; }

		public bool IsFilled { get; set; }

		public bool IsNew { get; set; }
		
        #endregion

		#region Method Definitions

		/// <summary>
		/// Reverts changes made to this object and restores its values from the data source.
		/// </summary>
		public void CancelChanges()
		{
			// Cancel changes only if an adapter is present.
			if( this.BindingAdapter != null )
			{
				this.BindingAdapter.CancelChanges();
			}

			// The stored values are back, so nothing is left to save.
			MarkClean();
		}

		/// <summary>
		/// Removes this object from persistence.
		/// </summary>
		public void Delete()
		{
			// Delete only if an adapter is present.
			if( this.BindingAdapter != null )
			{
				this.BindingAdapter.Delete();
			}
		}

		/// <summary>
		/// Populates this object with data from persistence. Should be
		/// explicitly called by parents.
		/// </summary>
		public void Fetch( object criteria )
		{
			// Fetch only if an adapter is present.
			if( this.BindingAdapter != null )
			{
				this.BindingAdapter.Fetch( criteria );
			}
			
			// MarkClean runs even with no adapter, so a fetch always clears the dirty flag.
			MarkClean();
		}

		/// <summary>
		/// Initializes the business base with data source provided services.
		/// </summary>
		public void Initialize( object dataContext, object dataSource )
		{
            // An entity type with no adapter still takes the data context and data source.
            this.bindingAdapter = ApplicationContext.ProviderCatalog.BindingAdapterProvider.GetInstance( BoundEntity.GetEntityType() );
            if( this.bindingAdapter != null )
            {
                this.bindingAdapter.Initialize( BoundEntity );
            }
            BindingAdapter = this.bindingAdapter;
			// Setting DataSource raises DataSourceChanged before DataContext is assigned, so
			// handlers still see the earlier context.
			DataSource = dataSource;
            DataContext = dataContext;
		}

		/// <summary>
		/// Initializes the business base with business entity provided services.
		/// </summary>
		public void Initialize( object dataContext )
		{
            this.bindingAdapter = ApplicationContext.ProviderCatalog.BindingAdapterProvider.GetInstance( BoundEntity.GetEntityType() );

            // If an adapter has been created, link it to this object and provide it with a reference to this object.
            if( this.bindingAdapter != null )
            {
                DataContext = dataContext;
                this.bindingAdapter.Initialize( this.BoundEntity );
                BindingAdapter = this.bindingAdapter;
            }
		}

		public void MarkClean()
		{
			IsDirty = false;

            // Notify the ui container that it may need to request the data source service.
			if( ApplicationContext.PresentationContext.ContextChanged != null )
			{
				ApplicationContext.PresentationContext.ContextChanged( this, new EventArgs() );
			}
		}

		public void MarkDirty()
		{
			IsDirty = true;

			if( ApplicationContext.PresentationContext.ContextChanged != null ) {
				ApplicationContext.PresentationContext.ContextChanged( this, new EventArgs() );
			}
		}

		public void MarkFilled()
		{
			IsFilled = true;
		}

		public void MarkNotFilled()
		{
			IsFilled = false;
		}

		public void MarkOld()
		{
			IsNew = false;
		}

		/// <summary>
		/// Refreshes the object from persistence. Should be explicitly called by parents.
		/// </summary>
		public void Refresh()
		{
			// Refresh only if an adapter is present.
			if( this.BindingAdapter != null )
			{
				this.BindingAdapter.Refresh();
			}

			MarkClean();
		}

		/// <summary>
		/// Commits all changes since previous call to Update. Should be explicitly called by parents.
		/// </summary>
		public void Update()
		{
			// Update only if an adapter is present.
			if( this.BindingAdapter != null )
			{
				this.BindingAdapter.Update();
			}

			MarkClean();
		}

		#endregion

		#region IBindable Members

		public event EventHandler<EventArgs> DataSourceChanged;

		#endregion

		#region IDataErrorInfo Members

		public string Error
		{
			get
			{
				if( this.Rule != null )
				{
					return this.Rule.EntityError;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		public string this[string columnName]
		{
			get
			{
				if( this.Rule != null &&
					this.Rule.PropertyErrors.ContainsKey( columnName ) )
				{
					return this.Rule.PropertyErrors[columnName];
				}
				else
				{
					return string.Empty;
				}
			}
		}

		#endregion

		#region IInstance Members

		public Guid InstanceID
		{
			get
			{
				return this.instanceID;
			}
		}

		#endregion

		#region INestable Members

		public bool IsRoot { get; set; }

		public INestable Parent { get; private set; }

		/// <summary>
		/// A root entity returns itself; a non-root without a parent throws while walking up.
		/// </summary>
		public INestable Root
		{
			get
			{
				if( IsRoot )
				{
					return this;
				}
				else
				{
					return Parent.Root;
				}
			}
		}

		public virtual void SetParent( INestable entityParent )
		{
			this.Parent = entityParent;
		}

		#endregion

		#region IObservable Members

		public void RaiseMethodCalled( object sender, MethodCalledEventArgs e )
		{
            if ( MethodCalled != null )
            {
                MethodCalled( sender, e );
            }
		}

		public void RaiseMethodCalling( object sender, MethodCallingEventArgs e )
		{
            if( MethodCalling != null )
            {
                MethodCalling( sender, e );
            }
		}

		public void RaisePropertyRead( object sender, PropertyReadEventArgs e )
		{
            if( PropertyRead != null )
            {
                PropertyRead( sender, e );
            }
		}

		public void RaisePropertyReading( object sender, PropertyReadingEventArgs e )
		{
            if( PropertyReading != null )
            {
                PropertyReading( sender, e );
            }
		}

		/// <summary>
		/// PropertyChanged is raised after any attached PropertySet handlers.
		/// </summary>
		public void RaisePropertySet( object sender, PropertySetEventArgs e )
		{
            if( PropertySet != null )
            {
                PropertySet( sender, e );
            }
            if( PropertyChanged != null )
            {
                PropertyChanged( sender, new PropertyChangedEventArgs( e.PropertyInfo.Name ) );
            }
		}

		public void RaisePropertySetting( object sender, PropertySettingEventArgs e )
		{
            if( PropertySetting != null )
            {
                PropertySetting( sender, e );
            }
		}

        #region Event Raised Events

		public event EventHandler<MethodCalledEventArgs> MethodCalled;

		public event EventHandler<MethodCallingEventArgs> MethodCalling;

		public event EventHandler<PropertyReadEventArgs> PropertyRead;

		public event EventHandler<PropertyReadingEventArgs> PropertyReading;

		public event EventHandler<PropertySetEventArgs> PropertySet;

		public event EventHandler<PropertySettingEventArgs> PropertySetting;
        public event PropertyChangedEventHandler PropertyChanged;

		#endregion

        #endregion

        #region IProxyObserved Members

        public IProxyObserver Observer { get; set; }
        
        #endregion

        #region IRuleable Members

        public IRule Rule { get; set; }

		/// <summary>
		/// Without a provider catalog no rule is set, and Error and the indexer then return empty
		/// strings.
		/// </summary>
		public void InitializeRule( object target )
        {
            if( ApplicationContext.ProviderCatalog != null )
            {
                Rule = ApplicationContext.ProviderCatalog.RuleProvider.GetInstance( target.GetEntityType() );

                if( Rule != null )
                {
                    Rule.Initialize( target );
                }
            }
		}

		#endregion
	}
}
