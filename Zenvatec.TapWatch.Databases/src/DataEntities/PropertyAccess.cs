/*
 * Pairs a property ID with an access flag that starts as true.
 */
using System;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
	public class PropertyAccess
	{
		public PropertyAccess()
		{
			CanAccess = true;
		}

		public Guid PropertyID { get; set; }
		public Boolean CanAccess { get; set; }
	}
}
