using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	public class Ex1265 : Security
	{
		#region Constructors
		
		// Create an end point without a parent network set.
		public Ex1265() : base()
		{
			// This model's defaults replace the base ones before updateProduct publishes its
			// product identity.
			defaults = new Ex1265Defaults();
			
			updateProduct(defaults);
		}
		
		#endregion
	}
}
