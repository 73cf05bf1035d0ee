/*
 * Declares TestDataInitializer, a class with one static parameterless Initialize method.
 */
using System.Windows.Forms;

namespace Zenvatec.TapWatch.Databases.Initializers
{
	public class TestDataInitializer
	{
		public static void Initialize()
		{
		}
	}
}
