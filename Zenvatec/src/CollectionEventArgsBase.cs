using System;
using System.Collections;

namespace Zenvatec
{
	/// <summary>
	/// Base for collection event data; it holds the affected collection, which may be null.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Usage", "CA2229:ImplementSerializationConstructors" )]
	public abstract class CollectionEventArgsBase : EventArgs
	{
		#region Member Variables

		private readonly IEnumerable collection;

		#endregion

		#region Constructor(s)

		/// <summary>
		/// Provides a CollectionEventArgsBase instance.
		/// </summary>
		/// <param name="collection">The collection.</param>
		protected CollectionEventArgsBase( IEnumerable collection )
		{
			this.collection = collection;
		}

		#endregion

		#region Property Definition

		/// <summary>
		/// Retrieves the collection of items that's being manipulated.
		/// </summary>
		public IEnumerable Collection
		{
			get
			{
				return this.collection;
			}
		}

		#endregion
	}
}
