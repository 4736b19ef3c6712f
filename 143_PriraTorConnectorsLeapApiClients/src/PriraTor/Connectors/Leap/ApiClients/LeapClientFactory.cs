/*
 * Builds a LeapClient whose HttpClient passes each request through a fixed handler chain: retries
 * on 429, the x-api-key header, a bearer token with one retry after a 401, request logging, and
 * last the platform handler that sends the request and checks the server certificate.
 * CreateMessageHandlerChain links the handlers in argument order, so each retry from an outer
 * handler runs every inner one again. The logger and authentication handler are shared with the
 * returned client.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;
using System.Net.Security;

namespace PriraTor.Connectors.Leap.ApiClients;

public class LeapClientFactory
{
    private readonly ILogger _logger;

    public LeapClientFactory(ILogger logger)
    {
        _logger = logger;
    }

    public LeapClient Create(Uri base_address, string api_key, IAuthenticationHandler authentication_handler)
    {
        // The true argument makes disposing the HttpClient also dispose the whole handler chain.
        var client = new HttpClient(CreateMessageHandlerChain(
            new TooManyRequestsRetryHandler(_logger),
            new ApiKeyHandler(api_key),
            new OAuthAuthorisationHandler(_logger, authentication_handler),
            new RequestLoggerHandler(_logger),
            CreateCoreWebRequestHandler()), true);

        client.BaseAddress = base_address;

        return new LeapClient(base_address, _logger, authentication_handler, client);
    }

    private HttpMessageHandler CreateCoreWebRequestHandler()
    {
        // SslProtocols.None lets the operating system choose the TLS version.
        var handler = new HttpClientHandler
        {
            SslProtocols = SslProtocols.None
            , ServerCertificateCustomValidationCallback = ValidateSslCertificate
        };

        return handler;
    }

    private HttpMessageHandler CreateMessageHandlerChain(params HttpMessageHandler[] message_handlers)
    {
        if (message_handlers == null || !message_handlers.Any()) throw new ArgumentException("At least one HttpMessageHandler is required");
        var outer_handler = message_handlers.First();
        var current_handler = outer_handler;
        // Each handler becomes the InnerHandler of the one before it, so every handler but the
        // last must be a DelegatingHandler or an exception is thrown.
        for (var i = 1; i < message_handlers.Length; ++i)
        {
            var new_handler = message_handlers[i];
            if (current_handler is DelegatingHandler delegating_handler)
            {
                delegating_handler.InnerHandler = new_handler;
                current_handler = new_handler;
            }
            else
            {
                throw new Exception("Cannot add current HttpMessageHandler to chain. Parent does not derive from DelegatingHandler");
            }
        }

        return outer_handler;
    }

    /// <summary>
    /// Accepts only certificates with no policy errors; any error is logged with the certificate
    /// text, and the connection is refused.
    /// </summary>
    private bool ValidateSslCertificate(object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors ssl_policy_errors)
    {
        //if the ssl policy errors are none then it's a certificate signed by a valid CA
        if (ssl_policy_errors == SslPolicyErrors.None) return true;

        //otherwise it's not a valid certificate
        _logger.LogWarning($"SSL certificate validation failed: Error={ssl_policy_errors} Certificate={certificate?.ToString(false)}");
        return false;
    }
}
