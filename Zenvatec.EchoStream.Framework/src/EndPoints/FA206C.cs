using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	public class FA206C : Security
	{
		#region Constructors
		
		// Create an end point without a parent network set.
		public FA206C() : base()
		{
			// This model's defaults replace the base ones before updateProduct publishes its
			// product identity.
			defaults = new FA206CDefaults();
			
			updateProduct(defaults);
		}
		
		#endregion
	}
}
