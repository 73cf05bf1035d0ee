using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	public class FA205S : Security
	{
		#region Constructors
		
		// Create an end point without a parent network set.
		public FA205S() : base()
		{
			// This model's defaults replace the base ones before updateProduct publishes its
			// product identity.
			defaults = new FA205SDefaults();
			
			updateProduct(defaults);
		}
		
		#endregion
	}
}
