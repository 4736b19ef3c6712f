/*
 * An HttpClientHandler whose certificate check accepts any server certificate when
 * IgnoreSslCertificateErrors is true. Otherwise it rejects a certificate with policy errors after
 * logging them at debug level.
 */
using Microsoft.Extensions.Logging;
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

namespace Forms_Dispatcher
{
    internal class DefaultHttpClientHandler : HttpClientHandler
    {
        private ILogger Logger { get; }

        public bool IgnoreSslCertificateErrors
        {
            get;
            set;
        }

        public DefaultHttpClientHandler(ILogger logger, bool ignore_ssl_certificate_errors)
        {
            Logger = logger;
            IgnoreSslCertificateErrors = ignore_ssl_certificate_errors;
            // None lets the operating system choose the TLS protocol version.
            SslProtocols = SslProtocols.None;
            ServerCertificateCustomValidationCallback = ValidateSslCertificate;
        }

        private bool ValidateSslCertificate(object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors ssl_policy_errors)
        {
            // The property is read at each handshake, so changing it after construction affects
            // later connections.
            if (ssl_policy_errors != SslPolicyErrors.None && !IgnoreSslCertificateErrors)
            {
                Logger.LogDebug($"SSL certificate validation failed: Error={ssl_policy_errors} Certificate={certificate.ToString(false)}");
                return false;
            }

            return true;
        }
    }
}
