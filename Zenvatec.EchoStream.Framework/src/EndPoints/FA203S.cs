using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	public class FA203S : Security
	{
		#region Constructors
		
		// Create an end point without a parent network set.
		public FA203S() : base()
		{
			// This model's defaults replace the base ones before updateProduct publishes its
			// product identity.
			defaults = new FA203SDefaults();
			
			updateProduct(defaults);
		}
		
		#endregion
	}
}
