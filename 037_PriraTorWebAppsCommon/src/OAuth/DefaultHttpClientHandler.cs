// Missing from the shipped part: the HTTP handler 067 sends token requests through; the same handler as
// 039's (PriraTor.WebApps.Connectors.Authentication), which 067 does not reference.
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Common.OAuth
{
    /// <summary>
    /// HTTP handler for token endpoint calls that routes every server certificate through
    /// ValidateSslCertificate so failures are logged before the connection is refused.
    /// </summary>
    public class DefaultHttpClientHandler : HttpClientHandler
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultHttpClientHandler"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        public DefaultHttpClientHandler(ILogger logger)
        {
            _logger = logger;

            SslProtocols = SslProtocols.None; // Tells it to use whatever the OS has enabled.
            ServerCertificateCustomValidationCallback = ValidateSslCertificate;
        }

        /// <summary>
        /// Gets or sets whether SSL certificate verification errors are ignored.
        /// </summary>
        public bool IgnoreSslCertificateErrors { get; set; }

        /// <summary>
        /// Validates the SSL server certificate.
        /// </summary>
        /// <param name="sender">The object that initiated the request.</param>
        /// <param name="certificate">The certificate received from the server for verification.</param>
        /// <param name="chain">The validation chain.</param>
        /// <param name="sslPolicyErrors">The SSL policy errors.</param>
        private bool ValidateSslCertificate(object sender, X509Certificate? certificate, X509Chain? chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Any policy error rejects the certificate unless IgnoreSslCertificateErrors is set;
            // with the flag set, every certificate is accepted and nothing is logged.
            if (sslPolicyErrors != System.Net.Security.SslPolicyErrors.None && !IgnoreSslCertificateErrors)
            {
                _logger.LogWarning("SSL certificate validation failed: Error={0} Certificate={1}", sslPolicyErrors, certificate?.ToString(false));
                return false;
            }

            return true;
        }
    }
}
