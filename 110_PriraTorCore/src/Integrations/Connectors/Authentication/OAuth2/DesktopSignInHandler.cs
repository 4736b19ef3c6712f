using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Core.Integrations.Connectors.Authentication.OAuth2;

/// <summary>
/// The sign in handler uses a desktop sign in method to asynchronously authenticate and retrieve an access token from an OAuth2
/// identity provider.
/// </summary>
public class DesktopSignInHandler : IOAuth2SignInHandler
{
    private readonly IOAuth2SignInHandler[] _signInHandlers;

    /// <summary>
    /// Initialises a new instance for sign in using desktop methods and optional custom signin handlers
    /// </summary>
    public DesktopSignInHandler(params IOAuth2SignInHandler[] signin_handlers)
    {
        _signInHandlers = signin_handlers;
    }

    /// <inheritdoc/>
    public async Task<SignInResult?> SignInAsync(SignInContext context, CancellationToken cancellation_token)
    {
        // Handlers are tried in the order given. The first non-null result is returned and later
        // handlers are not called. An exception from a handler ends the loop.
        foreach(var handler in _signInHandlers)
        {
            var res = await handler.SignInAsync(context, cancellation_token).ConfigureAwait(false);
            if (res is not null)
            {
                return res;
            }
        }
        // Reached when there are no handlers or every handler returned null.
        return null;
    }
}
