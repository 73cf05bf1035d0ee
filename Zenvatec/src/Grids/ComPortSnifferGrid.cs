using System.Linq;
using Zenvatec.EchoStream.Framework.Messages;

namespace Zenvatec.Grids
{
    /// <summary>
    /// Grid of the messages that the RF network's serial port hears; tells the repeaters' messages
    /// by the message's product model.
    /// </summary>
    class ComPortSnifferGrid : TapWatchGridBase
    {
        /// <summary>The product models of the FA repeaters that the network framework knows.</summary>
        private static readonly string[] FARepeaterModels =
        {
            MessageNames.ProductModelNumbers.FA570,
            MessageNames.ProductModelNumbers.FA5570,
            MessageNames.ProductModelNumbers.FA5570_CONV,
            MessageNames.ProductModelNumbers.FA5535,
            MessageNames.ProductModelNumbers.FA5525
        };

        /// <summary>True for a message of an EchoStream repeater (an Ex5040B).</summary>
        public static bool IsEchoStreamRepeater(Message message)
        {
            return message.ProductModelNumber == MessageNames.ProductModelNumbers.Ex5040B;
        }

        /// <summary>True for a message of an FA repeater.</summary>
        public static bool IsFARepeater(Message message)
        {
            return FARepeaterModels.Contains(message.ProductModelNumber);
        }
    }
}
