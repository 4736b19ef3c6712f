/*
 * Sets up the underlying HTTP client handler to check server TLS certificates through its own
 * callback, which logs a warning whenever it rejects a certificate.
 */
using Microsoft.Extensions.Logging;
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace PriraTor.iManageWork.RestApi.MessageHandlers;

public class SslCertificateMessageHandler : HttpClientHandler
{
    private ILogger _logger;

    /// <summary>
    /// When true, the callback accepts any certificate whatever its errors. The flag is read on
    /// every validation, so changing it affects later handshakes.
    /// </summary>
    public bool IgnoreSslCertificateErrors { get; set; }

    public SslCertificateMessageHandler(ILogger logger)
    {
        _logger = logger;
        SslProtocols = SslProtocols.None; // Use Default SSL protocols
        ServerCertificateCustomValidationCallback = ValidateSslCertificate;
    }

    private bool ValidateSslCertificate(object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors ssl_policy_errors)
    {
        if (ssl_policy_errors == SslPolicyErrors.None || IgnoreSslCertificateErrors)
        {
            return true;
        }
        _logger.LogWarning("SSL certificate validation failed: Error={Errors} Certificate={CertificateInfo}", ssl_policy_errors, certificate.ToString());
        return false;
    }
}
