/*
 * Builds the typed API clients and the HttpClient each of them sends with. Create<TClient> looks
 * the requested type up in a static registry of constructors and hands this factory to it. The
 * client later calls the explicit IHttpClientFactory.Create for an HttpClient set up with the base
 * address and a chain of authentication, logging and request-timeout handlers. The logger, base
 * address and authentication handler given at construction are shared by every HttpClient it
 * produces.
 */
using System.Net.Http.Headers;
using PriraTor.Connectors.Shared;
using PriraTor.Integrations.Authentication.Abstractions;
using Microsoft.Extensions.Logging;
using HttpClientFactory = PriraTor.Connectors.Shared.Http.HttpClientFactory;

namespace Ixlevan.AuthorityAltitude.WebApi;

public sealed class AuthorityClientFactory : IHttpClientFactory
{
    /// <summary>
    /// Only the four types keyed here can be created; a new client type needs an entry mapping it
    /// to its constructor.
    /// </summary>
    private static readonly Dictionary<Type, Func<global::PriraTor.Connectors.Shared.IHttpClientFactory, HttpClientBase>> _registry = new()
    {
        [typeof(AccountsPayable.AccountsPayableClient)] = httpClientFactory => new AccountsPayable.AccountsPayableClient(httpClientFactory),
        [typeof(AccountsPayable.AccountsPayableOcrClient)] = httpClientFactory => new AccountsPayable.AccountsPayableOcrClient(httpClientFactory),
        [typeof(NameRegister.NameRegisterClient)] = httpClientFactory => new NameRegister.NameRegisterClient(httpClientFactory),
        [typeof(ODataQueryClient)] = httpClientFactory => new ODataQueryClient(httpClientFactory),
    };

    private readonly ILogger _logger;
    private readonly Uri _baseAddress;
    private readonly IAuthenticationHandler _authenticationHandler;

    public AuthorityClientFactory(ILogger logger, Uri base_address, IAuthenticationHandler authentication_handler)
    {
        _logger = logger;
        _baseAddress = base_address;
        _authenticationHandler = authentication_handler;
    }

    public TClient Create<TClient>() where TClient : HttpClientBase
    {
        if (_registry.TryGetValue(typeof(TClient), out var factory))
        {
            return (TClient)factory(this);
        }
        // Any unregistered type ends up here with a plain Exception naming it.
        throw new Exception("Client type " + typeof(TClient).Name + " not supported");
    }

    HttpClient global::PriraTor.Connectors.Shared.IHttpClientFactory.Create()
    {
        var factory = new HttpClientFactory(_logger);
        
        return factory.Create(options =>
        {
            const int TIMEOUT_IN_SECS = 100;

            options.BaseAddress = _baseAddress;
            // The client-level timeout is turned off so the RequestTimeoutHandler added below
            // decides when a request has taken too long.
            options.Timeout = Timeout.InfiniteTimeSpan;

            // Timeouts come to 100 seconds minimum and, by integer division, 25 seconds per
            // megabyte.
            var timeout_options = new global::PriraTor.Connectors.Shared.Http.MessageHandlers.RequestTimeoutOptions()
            {
                Minimum = TimeSpan.FromSeconds(TIMEOUT_IN_SECS), // Minimum amount of time expected to complete a request
                PerMegabyte = TimeSpan.FromSeconds(TIMEOUT_IN_SECS/4) // Additional timeout added per megabyte of request sent
            };

            options.MessageHandlers.Add(new AuthenticationHandler(_logger, _authenticationHandler));
            options.MessageHandlers.Add(new global::PriraTor.Connectors.Shared.Http.MessageHandlers.LoggingMessageHandler(_logger));
            options.MessageHandlers.Add(new global::PriraTor.Connectors.Shared.Http.MessageHandlers.RequestTimeoutHandler(timeout_options, _logger));
        });
    }
}
