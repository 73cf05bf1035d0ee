using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	public class Ex1247 : Security
	{
		#region Constructors
		
		// Create an end point without a parent network set.
		public Ex1247() : base()
		{
			// This model's defaults replace the base ones before updateProduct publishes its
			// product identity.
			defaults = new Ex1247Defaults();
			
			updateProduct(defaults);
		}
		
		#endregion
	}
}
