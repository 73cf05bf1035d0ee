using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	/// <summary>
	/// This class represents an Ex1702 analog sensor.
	/// </summary>
	public class Ex1702 : Analog
	{
		/// <summary>
		/// The constructor describes the Ex1702-specific defaults.
		/// </summary>
		public Ex1702() : base()
		{
			// Replaces the base defaults before updateProduct reads them, so Ex1702 fields take
			// effect.
			defaults = new Ex1702Defaults();
			updateProduct(defaults);
		}
	}
}
