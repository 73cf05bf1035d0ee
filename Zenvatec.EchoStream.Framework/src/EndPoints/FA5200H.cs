/*
 * Submetering endpoint whose constructor installs FA5200HDefaults after base() runs, then applies
 * them through updateProduct.
 */
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints {
    public class FA5200H : Submetering {
        public FA5200H()
            : base() {
            this.defaults = new FA5200HDefaults();

            this.updateProduct(this.defaults);
        }
    }
}
