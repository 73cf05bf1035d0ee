using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	public class FA207 : Security
	{
		#region Constructors
		
		// Create an end point without a parent network set.
		public FA207() : base()
		{
			// This model's defaults replace the base ones before updateProduct publishes its
			// identity.
			defaults = new FA207Defaults();
			
			updateProduct(defaults);
		}
		
		#endregion
	}
}
