/*
 * Submetering endpoint whose constructor installs FA5201Defaults after base() runs, then applies
 * them through updateProduct.
 */
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints {
    public class FA5201 : Submetering {
        public FA5201()
            : base() {
            this.defaults = new FA5201Defaults();

            this.updateProduct(this.defaults);
        }
    }
}
