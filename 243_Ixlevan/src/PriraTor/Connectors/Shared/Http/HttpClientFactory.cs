/*
 * Builds an HttpClient from caller-supplied options. Create fills a fresh HttpClientOptions
 * through the configure callback and makes the innermost HttpClientHandler with a certificate
 * validator. It then wraps that handler in the caller's delegating handlers, so each request
 * passes through them from outer to inner before it reaches the network.
 */
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Http;

public sealed class HttpClientFactory(ILogger logger)
{
    private readonly ILogger _logger = logger;

    public HttpClient Create(Action<HttpClientOptions> configure)
    {
        var handler = (HttpClientHandler?)null;

        try
        {
            var options = new HttpClientOptions { IgnoreSslCertificateErrors = false, MessageHandlers = [] };
            // The callback may set BaseAddress, change Timeout (100 seconds unless changed) and
            // add handlers to the list.
            configure(options);

            handler = CreateClientHandler(options);

            return new HttpClient(CreateMessageHandlerChain(handler, options.MessageHandlers))
            {
                BaseAddress = options.BaseAddress,
                Timeout = options.Timeout
            };
        }
        catch
        {
            // Disposes the handler if construction fails before the HttpClient owns it, for
            // example when the Timeout setter rejects a zero or negative value.
            handler?.Dispose();
            throw;
        }
    }

    private HttpClientHandler CreateClientHandler(HttpClientOptions options)
    {
        var server_certificate_validator = new HttpServerCertificateValidator(_logger)
        {
            IgnoreErrors = options.IgnoreSslCertificateErrors
        };

        return new HttpClientHandler
        {
            SslProtocols = SslProtocols.None, // SslProtocols.None signals to use the system default.
            ServerCertificateCustomValidationCallback = server_certificate_validator.Validate
        };
    }

    internal static HttpMessageHandler CreateMessageHandlerChain(
        HttpClientHandler client_handler, params IReadOnlyList<DelegatingHandler> message_handlers)
    {
        // With no delegating handlers, the client handler itself is the whole pipeline.
        if (message_handlers.Count == 0) return client_handler;

        var head = message_handlers[0];
        var current = head;

        // For handlers [A, B], the loop sets A's inner handler to B. B then gets the client
        // handler, and A is returned as the head.
        for (var i = 1; i < message_handlers.Count; i++)
        {
            var next_handler = message_handlers[i];
            current.InnerHandler = next_handler;
            current = next_handler;
        }

        current.InnerHandler = client_handler;

        return head;
    }
}
