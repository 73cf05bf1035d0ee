using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Zenvatec.DataLogger.SslCerts
{
    /// <summary>
    /// Checks the device cloud's certificate for the REST calls and for the relay's SslStream.
    /// </summary>
    public static class Validator
    {
        /// <summary>
        /// The device cloud's certificate is self-signed, so a chain that ends in an untrusted root
        /// is accepted; a certificate that is missing or names another host is refused.
        /// </summary>
        public static bool CheckCertificates(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return (sslPolicyErrors & ~SslPolicyErrors.RemoteCertificateChainErrors) == SslPolicyErrors.None;
        }
    }
}
