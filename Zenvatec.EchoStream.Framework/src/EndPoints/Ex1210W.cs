using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	public class Ex1210W : Security
	{
		#region Constructors
		
		// Create an end point without a parent network set.
		public Ex1210W() : base()
		{
			// This model's defaults replace the base ones before updateProduct publishes its
			// product identity.
			defaults = new Ex1210WDefaults();
			
			updateProduct(defaults);
		}
		
		#endregion
	}
}
