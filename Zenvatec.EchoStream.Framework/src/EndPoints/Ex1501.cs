/*
 * Submetering endpoint whose constructor installs Ex1501Defaults after base() runs, then applies
 * them through updateProduct.
 */
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints {
    public class Ex1501 : Submetering {
        public Ex1501()
            : base() {
            this.defaults = new Ex1501Defaults();

            this.updateProduct(this.defaults);
        }
    }
}
