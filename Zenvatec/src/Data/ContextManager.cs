using System;
using System.Configuration;
using System.Data.Linq;

namespace Zenvatec.Data
{
	/// <summary>
	/// One shared DataContext per connection string within a thread or request, kept alive by
	/// counting references; each GetManager must be paired with Dispose.
	/// </summary>
	public class ContextManager<T> : IDisposable where T : DataContext
	{
		#region Member Variables

		private readonly T context;
		private readonly string connectionString;
		private int referenceCount;
		private static readonly object thisLock = new object();

		#endregion

		#region Constructor(s)

		/// <summary>
		/// Prevents a default instance of the ContextManager class from being created.
		/// </summary>
		private ContextManager()
		{
		}

		/// <summary>
		/// Creates a manager whose context uses the given connection string.
		/// </summary>
		/// <param name="connectionString">The db context's connection string.</param>
		private ContextManager( string connectionString )
		{
			this.connectionString = connectionString;
			this.context = (T)Activator.CreateInstance( typeof( T ), new object[] { connectionString } );
		}

		#endregion

		#region Property Definitions

		/// <summary>
		/// Retrieves the manager's context.
		/// </summary>
		public T DataContext
		{
			get
			{
				return context;
			}
		}

		#endregion

		#region Method Definitions

		private void IncrementReferenceCount()
		{
			this.referenceCount++;
		}

		public static ContextManager<T> GetManager( string database )
		{
			return GetManager( database, true );
		}

		public static ContextManager<T> GetManager( string database, bool isDatabaseName )
		{
			// If the database name is a database name, attempt to retrieve the connection info from the config file.
			if( isDatabaseName )
			{
				// A name missing from the config file gives a null entry and throws here.
				database = ConfigurationManager.ConnectionStrings[database].ConnectionString;
			}

			// Reuse the manager stored in the local context, or create and store a new one.
			lock( thisLock )
			{
				ContextManager<T> instance = null;

				// The key uses the resolved connection string, so two names pointing to the same
				// string share one manager.
				if( ApplicationContext.LocalContext.Contains( "__DataContextManager:" + database ) )
				{
					instance = (ContextManager<T>)ApplicationContext.LocalContext["__DataContextManager:" + database];
				}
				else
				{
					instance = new ContextManager<T>( database );
					ApplicationContext.LocalContext["__DataContextManager:" + database] = instance;
				}

				instance.IncrementReferenceCount();

				return instance;
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			lock( thisLock )
			{
				// Decrement the reference count.
				referenceCount--;

				// If the reference count has reached zero, dispose and remove the context.
				if( referenceCount == 0 )
				{
					context.Dispose();
					ApplicationContext.LocalContext.Remove( "__DataContextManager:" + connectionString );
				}
			}
		}

		#endregion

		#endregion
	}
}
