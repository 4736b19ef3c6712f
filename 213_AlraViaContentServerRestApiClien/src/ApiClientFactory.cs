using System;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.Rest.Api.Clients.MessageHandlers;
using AlraVia.ContentServer.Rest.Api.Otds;

namespace AlraVia.ContentServer.Rest.Api.Clients
{
    /// <summary>
    /// Factory for creating Client Factories.
    /// </summary>
    public class ApiClientFactory
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiClientFactory"/> class.
        /// </summary>
        /// <param name="logger">A logger to use for Http event logging.</param>
        public ApiClientFactory(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Creates the Token Generation client.
        /// </summary>
        /// <param name="options">The api options.</param>
        /// <returns>The created Token Generation client.</returns>
        public CredentialsAuthenticationClient CreateCredentialsAuthenticationClient(
            CredentialAuthenticationOptions options)
        {
            // Order matters: the first handler is outermost. The retry handler therefore wraps
            // logging and the network handler, and each retry is logged again.
            var message_handler = CreateMessageHandlerChain(
                new TooManyRequestsRetryHandler(_logger),
                new RequestLoggerHandler(_logger),
                CreateMessageHandler());
            
            // Passing true makes disposing the HttpClient dispose the whole handler chain, and the
            // JSON client then becomes its owner.
            var client = new HttpClient(message_handler, true) { BaseAddress = options.BaseAddress };
            var json_client = new JsonHttpClient(_logger, options.BaseAddress, client);

            return new CredentialsAuthenticationClient(json_client, options);
        }
            
        /// <summary>
        /// Creates the OTDS Token Generation client.
        /// </summary>
        /// <param name="options">The api options.</param>
        /// <returns>The created OTDS Token Generation client.</returns>
        public OtdsAuthenticationClient CreateOtdsAuthenticationClient(OtdsAuthenticationOptions options)
        {
            var message_handler = CreateMessageHandlerChain(
                new TooManyRequestsRetryHandler(_logger),
                new RequestLoggerHandler(_logger),
                CreateMessageHandler());

            var client = new HttpClient(message_handler, true) { BaseAddress = options.BaseAddress };
            var json_client = new JsonHttpClient(_logger, options.BaseAddress, client);

            return new OtdsAuthenticationClient(json_client, options);
        }

        /// <summary>
        /// Creates the Base API client.
        /// </summary>
        /// <param name="base_address">The server base address.</param>
        /// <param name="authentication_handler">The authentication handler.</param>
        /// <returns>The created Base API client.</returns>
        public IContentServerClient CreateBaseApiClient(Uri base_address, IAuthenticationHandler authentication_handler)
        {
            // Because retry is outermost, every retried attempt passes through ticket
            // authorisation, logging and the timeout handler again.
            var message_handler = CreateMessageHandlerChain(
                new TooManyRequestsRetryHandler(_logger),
                new TicketAuthorisationHandler(_logger, authentication_handler),
                new RequestLoggerHandler(_logger),
                new RequestTimeoutHandler(_logger),
                CreateMessageHandler());

            // The infinite timeout switches off HttpClient's own default timeout of 100 seconds,
            // so only handlers in the chain can end a slow request.
            var client = new HttpClient(message_handler, true)
            {
                BaseAddress = base_address,
                Timeout = System.Threading.Timeout.InfiniteTimeSpan,
            };
            
            var json_client = new JsonHttpClient(_logger, base_address, client);
            // The ApiClient takes ownership of the JSON client and disposes it, and with it this
            // HttpClient and its handler chain.
            var api_client = new ContentServerClient(new ApiClient(_logger, json_client));
            return api_client;
        }


        /// <summary>
        /// Creates the ECM API client.
        /// </summary>
        /// <param name="base_address">The server base address.</param>
        /// <param name="authentication_handler">The authentication handler.</param>
        /// <returns>The created ECM API client.</returns>
        public IRecordsManagementClient CreateEcmApiClient(Uri base_address, IAuthenticationHandler authentication_handler)
        {
            var message_handler = CreateMessageHandlerChain(
                new TooManyRequestsRetryHandler(_logger),
                new TicketAuthorisationHandler(_logger, authentication_handler),
                new RequestLoggerHandler(_logger),
                new RequestTimeoutHandler(_logger),
                CreateMessageHandler());

            var client = new HttpClient(message_handler, true)
            {
                BaseAddress = base_address,
                Timeout = System.Threading.Timeout.InfiniteTimeSpan,
            };

            var json_client = new JsonHttpClient(_logger, base_address, client);
            var api_client = new RecordsManagementClient(new ApiClient(_logger, json_client));
            return api_client;
        }


        /// <summary>Creates the message handler.</summary>
        /// <returns>The created message handler</returns>
        private HttpMessageHandler CreateMessageHandler()
        {
            // A new network handler is built for every client, so clients never share connections
            // or handlers.
            return new HttpClientHandler
            {
                SslProtocols = SslProtocols.None,
                ServerCertificateCustomValidationCallback = ValidateSslCertificate
            };
        }

        /// <summary>
        /// Chains multiple HttpMessageHandler instances into a linear chain where each handler is the InnerHandler of 
        /// the handler preceding it.
        /// </summary>
        /// <param name="message_handlers">The first item in the list is the DelegatingHandler closest to the caller,
        /// and the last is the HttpClientHandler, handling the request and passing it along the chain of returning 
        /// handlers back to the caller.</param>
        /// <returns>An HttpMessageHandler. Normally that handler is passed to an HttpClient instance.</returns>
        private HttpMessageHandler CreateMessageHandlerChain(params HttpMessageHandler[] message_handlers)
        {
            // The seed is null, so the first handler is linked by the next step. Each
            // DelegatingHandler gets the following handler as its InnerHandler; a handler that
            // does not derive from DelegatingHandler cannot forward, so it must come last.
            message_handlers.Aggregate<HttpMessageHandler, HttpMessageHandler>(null, (previous, current) =>
            {
                if (previous is DelegatingHandler delegating_handler)
                {
                    delegating_handler.InnerHandler = current;
                }

                return current;
            });

            // The returned handler is the outermost one. An empty array makes First throw
            // InvalidOperationException.
            return message_handlers.First();
        }

        /// <summary>
        /// Validate the SSL certificate.  Log policy errors in the event any errors occur.
        /// </summary>
        /// <param name="sender">The original request message.</param>
        /// <param name="certificate">The X509Certificate2 object.</param>
        /// <param name="chain">The X509Chain object.</param>
        /// <param name="ssl_policy_errors">Any SSL policy errors.</param>
        /// <returns>Whether the success is valid.</returns>
        private bool ValidateSslCertificate(object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors ssl_policy_errors)
        {
            // Any policy error rejects the connection, whether a name mismatch, a chain problem or
            // a missing certificate; it is logged only as a warning.
            if (ssl_policy_errors != SslPolicyErrors.None)
            {
                _logger.Log(LogLevel.Warning,
                    $"SSL certificate validation failed: Error={ssl_policy_errors} Certificate={certificate?.ToString(false)}");
                return false;
            }
            return true;
        }
    }

}
