/*
 * Builds typed Authority API clients and the HttpClient they run on. Create<TClient> looks up a
 * constructor delegate in a static registry and passes this factory to it as the client's
 * IHttpClientFactory. Through that interface, Create builds an HttpClient with the base address,
 * the SSL setting and a handler chain for authentication, logging and per-request timeouts. The
 * constructor sets the configuration fields once, and every HttpClient built by this instance
 * shares them.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using PriraTor.Connectors.Shared.Http;
using PriraTor.Connectors.Shared.Http.MessageHandlers;
using Microsoft.Extensions.Logging;

namespace Ixlevan.Authority.Purchases.WebApi {
    /// <summary>
    /// Provides a mechanism for generating clients for talking to the Authority API
    /// </summary>
    public sealed class AuthorityClientFactory : IHttpClientFactory {
        private readonly ILogger _logger;

        private readonly Uri _baseAddress;
        private readonly IAuthenticationHandler _authenticationHandler;
        private readonly bool _ignoreSslCertificateErrors;

        /// <summary>
        /// This registry is static, so all factory instances share it. Only the types listed here
        /// can be created, and a new client type needs an entry whose delegate takes the factory.
        /// </summary>
        private static readonly Dictionary<Type, Func<IHttpClientFactory, HttpClientBase>> _registry
            = new Dictionary<Type, Func<IHttpClientFactory, HttpClientBase>> {
                { typeof(AccountsPayableClient), http_client_factory => new AccountsPayableClient(http_client_factory) },
                { typeof(AccountsPayableOcrClient), http_client_factory => new AccountsPayableOcrClient(http_client_factory) }
            };

        public AuthorityClientFactory(ILogger logger, Uri base_address, IAuthenticationHandler authentication_handler, bool ignore_ssl_certificate_errors) {
            _logger = logger;
            _baseAddress = base_address;
            _authenticationHandler = authentication_handler;
            _ignoreSslCertificateErrors = ignore_ssl_certificate_errors;
        }

        /// <summary>
        /// Throws a plain Exception naming the type when TClient has no registry entry. For listed
        /// types the cast holds, because each delegate builds the type under its own key.
        /// </summary>
        public TClient Create<TClient>()
            where TClient : HttpClientBase {
            // Get the client creation method from the registry...
            if (_registry.TryGetValue(typeof(TClient), out Func<IHttpClientFactory, HttpClientBase> creator))
                return (TClient)creator(this);

            // Not registered, so panic...
            throw new Exception($"Client type {typeof(TClient).Name} not supported");
        }

        /// <summary>
        /// This is implemented explicitly, so it can only be reached through an IHttpClientFactory
        /// reference, such as the one each registered client receives.
        /// </summary>
        HttpClient IHttpClientFactory.Create() {
            var builder = new HttpClientFactory(_logger);

            HttpClient client = builder.Create(options => {
                options.BaseAddress = _baseAddress;
                options.IgnoreSslCertificateErrors = _ignoreSslCertificateErrors;
                // The client-wide timeout is disabled; request time limits come from the
                // RequestTimeoutHandler added below with the options built next.
                options.Timeout = Timeout.InfiniteTimeSpan;

                // The floor is 100 seconds, plus 25 seconds for each megabyte, and these options
                // are handed to RequestTimeoutHandler.
                var timeout_options = new RequestTimeoutOptions {
                    Minimum = TimeSpan.FromSeconds(100),
                    PerMegabyte = TimeSpan.FromSeconds(25)
                };

                // Handlers are added in order: authentication, then logging, then timeout. Every
                // AuthenticationHandler built here wraps the same injected authentication handler,
                // so any token state it keeps is shared by all clients from this factory.
                options.MessageHandlers.Add(new AuthenticationHandler(_logger, _authenticationHandler));
                options.MessageHandlers.Add(new LoggingMessageHandler(_logger));
                options.MessageHandlers.Add(new RequestTimeoutHandler(timeout_options, _logger));
            });

            return client;
        }
    }
}
