/*
 * Submetering endpoint whose constructor installs FA5230Defaults after base() runs, then applies
 * them through updateProduct.
 */
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints {
    public class FA5230 : Submetering {
        public FA5230()
            : base() {
            this.defaults = new FA5230Defaults();

            this.updateProduct(this.defaults);
        }
    }
}
