/*
 * Builds Authority Server client objects. Each public Create method goes through CreateClientCore,
 * which clones the factory's option template, lets the caller adjust the copy, reads the current
 * endpoint through the accessor and builds a fresh HTTP handler chain. It then passes the endpoint
 * settings and that chain to the client's constructor. Clients share nothing except the logger and
 * any retry strategy object reachable from the template. The endpoint is read on every creation,
 * so a missing endpoint shows up only as an exception when a client is requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Authentication;
using System.Threading;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.Http.MessageHandlers;
using PriraTor.AuthorityServer.Http.Resilience;
using PriraTor.AuthorityServer.LineItems;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer
{
    public sealed class AuthorityServerClientFactory :
        IDiscoveryClientFactory,
        ILineItemsClientFactory,
        IIdCounterClientFactory
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Read on each client creation. The first constructor wraps one fixed endpoint, while the
        /// second takes any accessor, so the endpoint may differ between calls.
        /// </summary>
        private readonly IAuthorityServerEndpointOptionsAccessor _endpointAccessor;
        /// <summary>
        /// Serves only as a template: CreateClientCore clones it before applying a caller's
        /// configure action, so per-client changes never reach later clients.
        /// </summary>
        private readonly AuthorityServerClientFactoryOptions _options;

        public AuthorityServerClientFactory(AuthorityServerEndpointOptions endpoint, AuthorityServerClientFactoryOptions options, ILogger logger)
        {
            _logger = logger;
            _endpointAccessor = new AuthorityServerEndpointOptionsAccessor(endpoint);
            _options = options;
        }

        public AuthorityServerClientFactory(IAuthorityServerEndpointOptionsAccessor endpoint_accessor, AuthorityServerClientFactoryOptions options, ILogger logger)
        {
            _logger = logger;
            _endpointAccessor = endpoint_accessor;
            _options = options;
        }

        /// <summary>
        /// Throws only when the accessor returns no endpoint object, and copies the endpoint's
        /// values as they are. The HTTP client timeout is set to infinite, which leaves
        /// options.RequestTimeout in RequestTimeoutHandler as the only timeout set up here.
        /// </summary>
        private HttpClientOptions CreateClientOptions()
        {
            var endpoint = _endpointAccessor.EndpointOptions;
            if (endpoint is null)
                throw new Exception("Authority Server endpoint is not configured");

            return new HttpClientOptions
            {
                ApiKey = endpoint.ApiKey,
                BaseAddress = endpoint.BaseAddress,
                TenantId = endpoint.TenantId,
                Timeout = Timeout.InfiniteTimeSpan,
            };
        }

        /// <summary>
        /// Links the handlers in list order. A request passes through RetryHandler (only when a
        /// strategy is set), then RequestTimeoutHandler, then RequestLoggerHandler, and finally a
        /// new HttpClientHandler. The list always holds at least two entries, so handlers[0] is
        /// always present.
        /// </summary>
        private HttpMessageHandler CreateHttpMessageHandler(AuthorityServerClientFactoryOptions options)
        {
            var handlers = new List<DelegatingHandler>();

            if (options.RetryStrategy is { } retry_strategy)
            {
                handlers.Add(new RetryHandler(retry_strategy, _logger));
            }

            handlers.Add(new RequestTimeoutHandler(options.RequestTimeout, _logger));
            handlers.Add(new RequestLoggerHandler(_logger));

            var first = handlers[0];
            var inner = first;
            // Each handler becomes the InnerHandler of the one before it; after the loop, inner is
            // the last handler in the list.
            foreach (var next in handlers.Skip(1))
            {
                inner.InnerHandler = next;
                inner = next;
            }

            // SslProtocols.None lets the operating system choose the TLS protocol version.
            inner.InnerHandler = new HttpClientHandler
            {
                SslProtocols = SslProtocols.None
            };

            return first;
        }

        private TClient CreateClientCore<TClient>(Action<AuthorityServerClientFactoryOptions>? configure, Func<HttpClientOptions, HttpMessageHandler, TClient> factory) where TClient : class
        {
            // This is a shallow copy. RequestTimeout is copied, but the RetryStrategy object is
            // shared with the template, so mutating it through the copy would also change the
            // template.
            var options = _options.Clone();
            configure?.Invoke(options);

            var httpClientOptions = CreateClientOptions();
            // Built after configure runs, so the caller's RequestTimeout and RetryStrategy changes
            // reach the handlers; each call gets its own handler chain.
            var inner_handler = CreateHttpMessageHandler(options);

            // Timeout here always logs as infinite, because CreateClientOptions fixes it to that
            // value.
            _logger.LogDebug("Creating {ClientType}: Url={BaseAddress} TenantId={TenantId} Timeout={Timeout}",
                typeof(TClient).Name,
                httpClientOptions.BaseAddress,
                httpClientOptions.TenantId,
                httpClientOptions.Timeout);

            return factory(httpClientOptions, inner_handler);
        }

        public ConfigProfileClient CreateConfigProfileClient(Action<AuthorityServerClientFactoryOptions>? configure = null)
        {
            return CreateClientCore(configure, (client_options, message_handler) => new ConfigProfileClient(client_options, message_handler, _logger));
        }

        /// <summary>
        /// The explicit interface implementations delegate to the public overloads, which return
        /// the concrete client types.
        /// </summary>
        IDiscoveryClient IDiscoveryClientFactory.CreateDiscoveryClient(Action<AuthorityServerClientFactoryOptions>? configure)
        {
            return CreateDiscoveryClient(configure);
        }

        public DiscoveryClient CreateDiscoveryClient(Action<AuthorityServerClientFactoryOptions>? configure = null)
        {
            return CreateClientCore(configure, (client_options, message_handler) => new DiscoveryClient(client_options, message_handler, _logger));
        }

        public IDCounterClient CreateIdCounterClient(Action<AuthorityServerClientFactoryOptions>? configure = null)
        {
            return CreateClientCore(configure, (client_options, message_handler) => new IDCounterClient(client_options, message_handler, _logger));
        }

        ILineItemsClient ILineItemsClientFactory.CreateLineItemsClient(Action<AuthorityServerClientFactoryOptions>? configure)
        {
            return CreateLineItemsClient(configure);
        }

        public LicensingClient CreateLicensingClient(Action<AuthorityServerClientFactoryOptions>? configure = null)
        {
            return CreateClientCore(configure, (client_options, message_handler) => new LicensingClient(client_options, message_handler, _logger));
        }

        public LineItemsClient CreateLineItemsClient(Action<AuthorityServerClientFactoryOptions>? configure = null)
        {
            return CreateClientCore(configure, (client_options, message_handler) => new LineItemsClient(client_options, message_handler, _logger));
        }

        public ResourceLockClient CreateResourceLockClient(Action<AuthorityServerClientFactoryOptions>? configure = null)
        {
            return CreateClientCore(configure, (client_options, message_handler) => new ResourceLockClient(client_options, message_handler, _logger));
        }

        public ServerClient CreateServerClient(Action<AuthorityServerClientFactoryOptions>? configure = null)
        {
            return CreateClientCore(configure, (client_options, message_handler) => new ServerClient(client_options, message_handler, _logger));
        }

        public TableClient CreateTableClient(Action<AuthorityServerClientFactoryOptions>? configure = null)
        {
            return CreateClientCore(configure, (client_options, message_handler) => new TableClient(client_options, message_handler, _logger));
        }

        public ThroughputClient CreateThroughputClient(Action<AuthorityServerClientFactoryOptions>? configure = null)
        {
            return CreateClientCore(configure, (client_options, message_handler) => new ThroughputClient(client_options, message_handler, _logger));
        }
    }
}
