/*
 * Submetering endpoint whose constructor installs Ex1550Defaults after base() runs, then applies
 * them through updateProduct.
 */
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints {
    public class Ex1550 : Submetering {
        public Ex1550()
            : base() {
            this.defaults = new Ex1550Defaults();

            this.updateProduct(this.defaults);
        }
    }
}
