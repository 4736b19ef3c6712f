/*
 * Drives an interactive sign-in directly. The caller gets the authorization URL for its own state
 * and sends the user there. It then passes the callback in an AcquireTokenContext to
 * HandleCallbackAsync, which runs the flow and overwrites the stored token. SignOut clears the
 * store by writing null. The manager owns the token manager and disposes it along with itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace PriraTor.Integrations.Authentication.OAuth2;

public class OAuth2SignInManager : IDisposable
{
    private readonly ILogger _logger;
    private readonly IOAuth2AuthorisationFlow _authenticationHandler;
    private readonly OAuth2TokenManager _tokenManager;

    private bool _isDisposed;

    public OAuth2SignInManager(
        ILogger logger,
        IOAuth2AuthorisationFlow authentication_handler,
        OAuth2TokenManager token_manager)
    {
        _logger = logger;
        _authenticationHandler = authentication_handler;
        _tokenManager = token_manager;
    }

    public bool RequiresUserInteraction => _authenticationHandler.RequiresUserInteraction;

    public OAuth2CallbackParameterSource GetCallbackParameterSource() =>
        _authenticationHandler.CallbackParameterSource;

    public Uri GetAuthorizationUrl(string redirect_url, string state) =>
        _authenticationHandler.GetAuthorizationUri(redirect_url, state);

    public async Task<OAuthToken> HandleCallbackAsync(AcquireTokenContext context, CancellationToken cancellation_token)
    {
        var token_result = await _authenticationHandler.AcquireTokenAsync(context, cancellation_token)
            .ConfigureAwait(false);

        var new_token = TokenResultConverter.ToOAuthToken(token_result);

        // ForceUpdateAsync writes unconditionally: it replaces any token another writer may have
        // stored, without the comparison UpdateAsync makes.
        await _tokenManager.ForceUpdateAsync(new_token, cancellation_token).ConfigureAwait(false);

        return new_token;
    }

    public Task SignOut(CancellationToken cancellation_token)
    {
        // A null token is saved as a null value, which later reads treat as no token.
        return _tokenManager.ForceUpdateAsync(null, cancellation_token);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                ((IDisposable)_tokenManager)?.Dispose();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
