/*
 * Decides whether a server TLS certificate is accepted and acts as the handler's certificate
 * callback.
 */
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Http;

public sealed class HttpServerCertificateValidator(ILogger logger)
{
    private readonly ILogger _logger = logger;

    public required bool IgnoreErrors { init; get; }

    public bool Validate(HttpRequestMessage request, X509Certificate? certificate, X509Chain? chain, System.Net.Security.SslPolicyErrors ssl_policy_errors)
    {
        // Returns true when the platform reports no policy errors or IgnoreErrors is set.
        if (ssl_policy_errors == System.Net.Security.SslPolicyErrors.None || IgnoreErrors)
        {
            return true;
        }
        // Otherwise it logs the errors and the certificate, and returning false fails the
        // connection.
        _logger.LogWarning(
            "SSL certificate validation failed: Error={PolicyErrors} Certificate={Certificate}",
            ssl_policy_errors,
            certificate?.ToString(false));

        return false;
    }
}
