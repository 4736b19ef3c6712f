using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// Every handler this factory creates shares the one token manager, so all of them read and renew
/// the same stored token.
/// </summary>
public class OAuth2AuthenticationHandlerFactory : IOAuth2AuthenticationHandlerFactory, IDisposable
{
    private readonly ILogger _logger;
    private readonly OAuth2AuthorisationFlowFactory _authorisationFlowFactory;
    private readonly IOAuth2TokenManager _tokenManager;

    public OAuth2AuthenticationHandlerFactory(ILogger logger, OAuth2AuthorisationFlowFactory authorisationFlowFactory, IOAuth2TokenManager tokenManager)
    {
        _logger = logger;
        _authorisationFlowFactory = authorisationFlowFactory;
        _tokenManager = tokenManager;
    }

    /// <summary>
    /// Creates a new authentication handler with the given options
    /// </summary>
    /// <remarks>
    /// If the tokenManager has been set with a scope, it is recommended  that the options scope be the same as the 
    /// tokenManager scope to ensure the correct authentication flow is returned  for the scope e.g.:
    ///
    /// <example>
    /// // Instantiate a token manager with a custom scope
    /// var tokenManager = serviceProvider.GetRequiredService&lt;IOAuth2TokenManager&gt;("custom", Options.DefaultName);
    /// var oauth2AuthFactory = new OAuth2AuthenticationHandlerFactory(logger, flowFactory, tokenManager);
    /// 
    /// // Create an auth handler using the same scope as the one supplied to the token manager 
    /// var authFlow = oauth2AuthFactory.Create(new OAuth2AuthenticationOptions
    /// {
    ///     Scope = "custom",
    ///     Flow = OAuth2Flow.ClientCredentials,
    ///     ClientId = "testClientId",
    ///     ClientSecret = "testSecret",
    ///     TokenEndpoint = "http://www.example.com/connect/token"
    /// });
    /// </example>
    /// </remarks>
    /// <param name="options">The authentication options used to determine the flow and characteristics for the authentication handler</param>
    /// <returns>
    /// An authentication handler
    /// </returns>
    public IOAuth2AuthenticationHandler Create(OAuth2AuthenticationOptions options)
    {
        var authFlow = _authorisationFlowFactory.Create(options);
        // A new flow is built for each call, but the token manager passed in is always the shared
        // instance.
        return new OAuth2AuthenticationHandler(_logger, authFlow, _tokenManager);
    }

    #region Disposable

    private bool _isDisposed;

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes repeated Dispose calls do nothing after the first.
        if (!_isDisposed)
        {
            // Handlers already created still hold the token manager that is disposed here.
            if (disposing)
            {
                (_tokenManager as IDisposable)?.Dispose();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
