// Missing from the shipped part: the handler Client builds when none is passed in; as the other
// DefaultHttpClientHandler copies (039, 250), it uses the protocols the OS enables and refuses a
// certificate with policy errors unless IgnoreSslCertificateErrors is set.
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps;

internal class DefaultHttpClientHandler : HttpClientHandler
{
    private readonly ILogger _logger;

    public DefaultHttpClientHandler(ILogger logger)
    {
        _logger = logger;
        SslProtocols = SslProtocols.None;
        ServerCertificateCustomValidationCallback = ValidateSslCertificate;
    }

    public bool IgnoreSslCertificateErrors { get; set; }

    private bool ValidateSslCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        if (sslPolicyErrors != SslPolicyErrors.None && !IgnoreSslCertificateErrors)
        {
            _logger.LogWarning("SSL certificate validation failed: Error={0} Certificate={1}", sslPolicyErrors, certificate?.ToString(false));
            return false;
        }

        return true;
    }
}
