using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	public class Ex1941 : Security
	{
		#region Constructors
		
		// Create an end point without a parent network set.
		public Ex1941() : base()
		{
			// This model's defaults replace the base ones before updateProduct publishes its
			// product identity.
			defaults = new Ex1941Defaults();
			
			updateProduct(defaults);
		}
		
		#endregion
	}
}
