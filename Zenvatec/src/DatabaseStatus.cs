/*
 * Groups a database result, code and reason text; Reason starts null.
 */
namespace Zenvatec
{
	using System;

	public class DatabaseStatus
	{
		public DatabaseResult Result { get; set; }

		public DatabaseCode Code { get; set; }

		public String Reason { get; set; }
	}
}
