using System;
using System.IO.Ports;

namespace Zenvatec.EchoStream.Framework.Drivers
{
    // A fix for serial ports that are services through a serial USB device and get disposed incorrectly
    //      http://social.msdn.microsoft.com/Forums/en-US/netfxbcl/thread/015ff850-04f7-402d-92a7-c68280a4147e/
    // Features tend to freeze up until Close() has been called
    public class UsbSafeSerialPort : System.IO.Ports.SerialPort
    {
        public UsbSafeSerialPort() { }

        public new void Open()
        {
            base.Open();
            // Stops the base stream finalizing while the port is open.
            GC.SuppressFinalize(BaseStream);
        }

        public new void Dispose() { Dispose(true); }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.Container != null) { this.Container.Dispose(); }
            // Finalization is restored before disposing; failures here are swallowed so disposal
            // still goes ahead.
            try { GC.ReRegisterForFinalize(BaseStream); }
            catch { }
            base.Dispose(disposing);
        }
    }
}
