using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	public class Ex1215WEOL : Security
	{
		#region Constructors
		
		// Create an end point without a parent network set.
		public Ex1215WEOL() : base()
		{
			// This model's defaults replace the base ones before updateProduct publishes its
			// product identity.
			defaults = new Ex1215WEOLDefaults();
			
			updateProduct(defaults);
		}
		
		#endregion
	}
}
