/*
 * Supplies an HttpClientHandler whose server-certificate callback is set in the constructor, so
 * every request sent through it is checked by the private callback. A certificate with any policy
 * error is logged as a warning and refused, unless IgnoreSslCertificateErrors is set.
 */
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;

namespace PriraTor.Integrations.Authentication;

internal class DefaultHttpClientHandler : HttpClientHandler
{
    private readonly ILogger _logger;

    public bool IgnoreSslCertificateErrors { get; set; } = false;

    public DefaultHttpClientHandler(ILogger logger)
    {
        _logger = logger;
        // SslProtocols.None leaves the choice of TLS version to the operating system instead of
        // fixing one.
        SslProtocols = SslProtocols.None;
        ServerCertificateCustomValidationCallback = ValidateSslCertificate;
    }

    private bool ValidateSslCertificate(
        HttpRequestMessage request,
        X509Certificate certificate,
        X509Chain chain,
        System.Net.Security.SslPolicyErrors ssl_policy_errors)
    {
        if (ssl_policy_errors != System.Net.Security.SslPolicyErrors.None && !IgnoreSslCertificateErrors)
        {
            _logger.LogWarning(
                "SSL certificate validation failed: Error={0} Certificate={1}",
                ssl_policy_errors,
                certificate?.ToString());

            return false;
        }

        return true;
    }
}
