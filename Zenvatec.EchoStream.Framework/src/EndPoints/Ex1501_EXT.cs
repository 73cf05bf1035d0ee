/*
 * Submetering endpoint whose constructor installs Ex1501_EXTDefaults after base() runs, then
 * applies them through updateProduct.
 */
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints {
    public class Ex1501_EXT : Submetering {
        public Ex1501_EXT()
            : base() {
            this.defaults = new Ex1501_EXTDefaults();

            this.updateProduct(this.defaults);
        }
    }
}
