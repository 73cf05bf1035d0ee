/*
 * Records one modification as an immutable value: the source, what caused it, and the new value,
 * plus the property and prior value when a single property was set. Each constructor fixes the
 * causation, and any field it does not take stays null.
 */
using System.Reflection;

namespace Zenvatec
{
	public class Change
	{
		#region Member Variables

		private readonly ChangeCausation causation;
		private readonly object oldValue;
		private readonly PropertyInfo propertyInfo;
		private readonly object source;
		private readonly object value;

		#endregion

		#region Constructor(s)

		public Change( object source, PropertyInfo propertyInfo, object oldValue, object value )
		{
			this.source = source;
			this.propertyInfo = propertyInfo;
			this.oldValue = oldValue;
			this.value = value;
			this.causation = ChangeCausation.ObjectModified;
		}

		/// <summary>
		/// For collection changes: the caller supplies the causation, and PropertyInfo and OldValue
		/// stay null.
		/// </summary>
		public Change( object collection, ChangeCausation causation, object value )
		{
			this.source = collection;
			this.value = value;
			this.causation = causation;
		}

		/// <summary>
		/// A cleared collection carries no item, so Value is null as well as OldValue and
		/// PropertyInfo.
		/// </summary>
		public Change( object collection )
		{
			this.source = collection;
			this.causation = ChangeCausation.ItemsCleared;
		}

		#endregion

		#region Property Definition(s)

		public ChangeCausation Causation
		{
			get
			{
				return this.causation;
			}
		}

		public object OldValue
		{
			get
			{
				return this.oldValue;
			}
		}

		public PropertyInfo PropertyInfo
		{
			get
			{
				return this.propertyInfo;
			}
		}

		public object Source
		{
			get
			{
				return this.source;
			}
		}

		public object Value
		{
			get
			{
				return this.value;
			}
		}

		#endregion
	}
}
