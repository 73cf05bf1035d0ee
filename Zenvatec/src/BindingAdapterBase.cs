using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using System.Collections;
using Zenvatec.Data;

namespace Zenvatec
{
	/// <typeparam name="TBoundEntity">The type of the entity that is bound through this data adapter.</typeparam>
    /// <typeparam name="TDataSource">The object type that data is persisted to and retrieved from.</typeparam>
    /// <typeparam name="TDataContext">The type of the binding data context.</typeparam>
	[Serializable]
	public abstract class BindingAdapterBase<TBoundEntity, TDataSource, TDataContext> : IBindingAdapter, IEntityBindingAdapter, ICollectionBindingAdapter
		where TDataSource : class
		where TDataContext : DataContext
	{
		#region Member Variables

		protected internal object boundEntity;

		protected internal object criteria;

		#endregion

		#region Property Definitions

		public Table<TDataSource> DataSourceTable
		{
			get
			{
				return DataContext.GetTable<TDataSource>();
			}
		}

        /// <summary>
        /// Valid only when the bound object is a single entity; on a list binding this cast fails.
        /// </summary>
        protected TBoundEntity BoundEntity
		{
			get
			{
                return (TBoundEntity)boundEntity;
			}
		}

        /// <summary>
        /// Valid only when the bound object is a list of entities.
        /// </summary>
        protected IList<TBoundEntity> BoundList
		{
			get
			{
				return (IList<TBoundEntity>)boundEntity;
			}
		}

        /// <summary>
        /// Reads the context from the bound object, so Initialize must have run before any data
        /// access.
        /// </summary>
        protected TDataContext DataContext
		{
			get
			{
                // The cast assumes the bound object was initialized with a context of type
                // TDataContext.
                return (TDataContext)boundEntity.ToBindable().DataContext;
			}
		}

        protected TDataSource DataSource
		{
			get
			{
				IBindable boundEntity = this.boundEntity.ToBindable();

				if( boundEntity.DataSource != null )
				{
					return (TDataSource)boundEntity.DataSource;
				}
				else
				{
					return default( TDataSource );
				}
			}
			set
			{
				this.boundEntity.ToBindable().DataSource = value;
			}
		}

        protected IEnumerable<TDataSource> ListDataSource
		{
			get
			{
				IBindable boundEntity = this.boundEntity.ToBindable();

				if( boundEntity.DataSource != null )
				{
					return (IEnumerable<TDataSource>)boundEntity.DataSource;
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.boundEntity.ToBindable().DataSource = value;
			}
		}

		#endregion

		#region Method Definitions

		public abstract Func<TDataSource, bool> FetchFunction( object criteria );

		public abstract void InitializeDataSource();

        protected TDataSource CreateDataSource()
		{
            return Activator.CreateInstance<TDataSource>();
		}

        /// <summary>
        /// Lazily creates the child collection and fills it once; a collection that already has a
        /// data source is returned unchanged.
        /// </summary>
        protected TCollection GetChildCollection<TCollection, TCollectionDataSource>( ref TCollection collection, TCollectionDataSource dataSource )
		{
            if( collection == null )
            {
                collection = Zenvatec.Generator.CreateInstance<TCollection>( BoundEntity );
            }

			if( collection.ToBindable().DataSource == null )
			{
                collection.ToBindable().Initialize( DataContext, dataSource );
                collection.ToBindable().MarkFilled();
            }

            return collection;
		}

        /// <summary>
        /// With no parent record yet, a fresh detached child is returned each call and the ref
        /// field is left as it was.
        /// </summary>
        protected TEntity GetChildEntity<TEntity>( ref TEntity entity, object entityDataSource, Action<TEntity> setDataSourceAction )
		{
			if( DataSource != null )
			{
				if( entity == null )
				{
                    entity = Generator.CreateInstance<TEntity>( BoundEntity );
				}

				if( entity.ToBindable().DataSource == null )
				{
                    entity.ToBindable().Initialize( DataContext, entityDataSource );
				}

				// Set data source of the child record to point to the parent data source record.
				setDataSourceAction.Invoke( entity );

				return entity;
			}
			else
			{
                return Generator.CreateInstance<TEntity>( BoundEntity );
			}
		}

        protected TEntity GetChildEntity<TEntity>( ref TEntity entity, object entityDataSource )
		{
			if( entity == null )
			{
                entity = Generator.CreateInstance<TEntity>( BoundEntity );
			}

			if( entity.ToBindable().DataSource == null )
			{
                entity.ToBindable().Initialize( DataContext, entityDataSource );
			}

            return entity;
		}

		protected TReturnValue GetData<TReturnValue>( Func<TDataSource, TReturnValue> getter )
		{
			if( DataSource != null )
			{
				return getter( DataSource );
			}
			else
			{
				return default( TReturnValue );
			}
		}

		protected T GetDataSourcePropertyValue<T>( string propertyName )
		{
			// Reflection by name; a missing property name makes GetProperty return null and the
			// call throws.
			return (T)DataSource.GetType().GetProperty( propertyName ).GetValue( DataSource, null );
		}

        /// <summary>
        /// The parent record is created and queued for insert only when it does not exist yet, so
        /// setting a child on a new entity persists both on the next submit.
        /// </summary>
        protected void SetChildEntity<TEntity>( ref TEntity entity, TEntity value, Action<TEntity> setDataSourceAction )
		{
			if( entity == null )
			{
                entity = Generator.CreateInstance<TEntity>( BoundEntity );
			}
			else
			{
				// Attach the existing entity to this parent.
                entity.ToNestable().SetParent( BoundEntity.ToNestable() );
			}

			// Initialize child for the root context.
            entity.ToBindable().Initialize( DataContext, value.ToBindable().DataSource );

			// If this entity is new, create it within a new data source.
			if( DataSource == null )
			{
                TDataSource dataSource = CreateDataSource();
                
                DataContext.GetTable<TDataSource>().InsertOnSubmit( dataSource );

                IBindable parent = BoundEntity.ToBindable();
                parent.Initialize( DataContext, dataSource );
                parent.BindingAdapter.InitializeDataSource();
			}

			// Set data source of the child record to point to the parent data source record.
			setDataSourceAction.Invoke( value );
		}

		/// <summary>
		/// The first write to a new entity creates its record and queues it for insert; later
		/// writes reuse that record.
		/// </summary>
		protected void SetData( Action<TDataSource> setter )
		{
			if( DataSource == null )
			{
                TDataSource dataSource = CreateDataSource();
                
				DataContext.GetTable<TDataSource>().InsertOnSubmit( dataSource );

                IBindable parent = BoundEntity.ToBindable();
				parent.Initialize( DataContext, dataSource );
				parent.BindingAdapter.InitializeDataSource();
			}

			// Set the value on the data source.
			setter.Invoke( DataSource );

			// Append the dat source to the parent's list data source, if there is one.
			object listDataSource = boundEntity.GetParent<IBindable>()?.DataSource;

			if( listDataSource != null &&
				listDataSource.Implements( typeof( IList<TDataSource> ) ) )
			{
				IList<TDataSource> list = (IList<TDataSource>)listDataSource;
				if( !list.Contains( DataSource ) )
				{
					list.Add( DataSource );
				}
			}
		}

		protected void SetDataSourcePropertyValue( string propertyName, object value )
		{
			DataSource.GetType().GetProperty( propertyName ).SetValue( DataSource, value, null );
		}

		#region IConcreteDataAdapter Members

		/// <summary>
		/// Only items without a record get one; items that already have a record are not inserted
		/// again.
		/// </summary>
		public virtual void AddEntity( object entity )
		{
			if( boundEntity.Implements( typeof( IList ) ) )
			{
				IBindable itemEntity = entity.ToBindable();

				if( itemEntity.DataSource == null )
				{
                    itemEntity.Initialize( DataContext, CreateDataSource() );
                    itemEntity.BindingAdapter.InitializeDataSource();

                    TDataSource itemDataSource = (TDataSource)itemEntity.DataSource;
					DataSourceTable.InsertOnSubmit( itemDataSource );
				}
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		public void CancelChanges()
		{
			// If this is a data adapter, refresh all records in the context's
			// table, reverting any changes and restoring all deleted items.
			if( IsBoundToList )
			{
                TDataContext dataContext = DataContext;
				ChangeSet changeSet = dataContext.GetChangeSet();
				foreach( TDataSource inserted in changeSet.Inserts.OfType<TDataSource>().ToList() )
				{
					DataSourceTable.DeleteOnSubmit( inserted );
				}
				foreach( TDataSource deleted in changeSet.Deletes.OfType<TDataSource>().ToList() )
				{
					DataSourceTable.InsertOnSubmit( deleted );
				}
				dataContext.Refresh( RefreshMode.OverwriteCurrentValues, DataSourceTable );
			}
			else
			{
                // If this is an entity adapter, refresh all changes to the object, but
                // there is no need to restore deleted items because deleted items are not
                // removed; instead they are simply marked as deleted.
                DataContext.Refresh( RefreshMode.OverwriteCurrentValues, DataSource );
			}
		}

		private bool IsBoundToList
		{
			get
			{
				return boundEntity.Implements( typeof( IList ) );
			}
		}

		/// <summary>
		/// Deletions already marked on a list are only submitted here; a single entity is removed
		/// from its parent collection or marked for delete before submit.
		/// </summary>
		public virtual void Delete()
		{
			// If this is a list, submit the pending deletions.
			if( boundEntity.Implements( typeof( IList ) ) )
            {
                Update();
            }
            else
            {
                INestable entityParent = BoundEntity.GetParent();

                // Remove the entity from the objec tmodel's parent collection, if there is one.
                if( entityParent.Implements( typeof( IList<TBoundEntity> ) ) )
                {
                    IList<TBoundEntity> entityCollection = (IList<TBoundEntity>)entityParent;
                    entityCollection.Remove( BoundEntity );
                    Update();
                }
                else
                {
                    DataSourceTable.DeleteOnSubmit( DataSource );
                    Update();
                }
            }
		}

		public virtual void DeleteEntity( object entity )
		{
			// If this is a list, mark the given entity's record for deletion.
			if( boundEntity.Implements( typeof( System.Collections.IEnumerable ) ) )
			{
				IBindable itemEntity = entity.ToBindable();

				if( itemEntity.DataSource != null )
				{
					DataSourceTable.DeleteOnSubmit( (TDataSource)itemEntity.DataSource );
				}
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		public virtual void Fetch( object criteria )
		{
			this.criteria = criteria;

			if( boundEntity.Implements( typeof( IList ) ) )
			{
                // This filter runs in memory through LINQ to Objects, so the whole table is read
                // before the fetch function applies.
                ListDataSource = ( (IEnumerable<TDataSource>)DataSourceTable ).Where( FetchFunction( criteria ) ).Select( e => e );

                BoundList.ToBindable().Initialize( DataContext, ListDataSource );
			}
			else
			{
                IEnumerable<TDataSource> dataSourceRecords = ( (IEnumerable<TDataSource>)DataSourceTable ).Where( FetchFunction( criteria ) ).Select( e => e );

                // Null when no record matches, which leaves the entity treated as new by SetData.
                DataSource = dataSourceRecords.FirstOrDefault();
			}
		}

		/// <summary>
		/// Connects the specified bound entity to the data adapter.
		/// </summary>
		/// <param name="boundEntity">The object to which to attach the data adapter.</param>
		public void Initialize( object boundEntity )
		{
            this.boundEntity = boundEntity;
            // Attaching an adapter always resets the dirty flag.
            this.boundEntity.ToBindable().MarkClean();
		}

		public void Refresh()
		{
            // Attempt to fetch data source.
            if( boundEntity.Implements( typeof( IList ) ) )
            {
                DataContext.Refresh( RefreshMode.OverwriteCurrentValues, DataSourceTable );
                // The list is cleared and marked not filled before the fetch so items are not
                // added twice.
                BoundList.Clear();
                BoundList.ToBindable().MarkNotFilled();
                BoundList.ToBindable().Fetch( criteria );
            }
            else
            {
                DataContext.Refresh( RefreshMode.OverwriteCurrentValues, DataSource );
            }
		}

		public void Update()
		{
            // Submit changes to the database.
            // If SubmitChanges throws, MarkClean is skipped and the entity stays dirty.
            DataContext.SubmitChanges();

			// Merge any accepted pending changes back into the object model.
            boundEntity.ToBindable().MarkClean();
		}

		#endregion

		#endregion
	}
}
