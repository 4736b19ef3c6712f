/*
 * Gets a brand-new token from the authorisation flow, running an interactive sign-in first when
 * the flow needs one. A fresh state code is generated and placed in both the authorization URI and
 * the sign-in context. It is then passed on together with the callback URI, so the flow receives
 * the returned callback and the state it was expected to carry.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.Authentication.OAuth2;

internal class GetNewTokenAcquirer : IOAuth2TokenAcquirer
{
    private readonly IOAuth2AuthorisationFlow _authenticationHandler;
    private readonly IOAuth2SignInHandler _signInHandler;
    private readonly string _redirectUri;

    public GetNewTokenAcquirer(
        IOAuth2AuthorisationFlow authentication_handler,
        IOAuth2SignInHandler signin_handler,
        string redirect_uri)
    {
        _authenticationHandler = authentication_handler;
        _signInHandler = signin_handler;
        _redirectUri = redirect_uri;
    }

    public async Task<OAuthToken> Acquire(OAuthToken current_token, CancellationToken cancellation_token)
    {
        // Flows without user interaction get the shared empty context.
        var context = AcquireTokenContext.Empty;

        if (_authenticationHandler.RequiresUserInteraction)
        {
            var state_code = new UniqueOAuthStateGenerator().Generate();
            var authorization_uri = _authenticationHandler.GetAuthorizationUri(_redirectUri, state_code);

            // Get callback that contains the authentication/authorization code
            var signin_context = new SignInContext()
            {
                AuthorizationUri = authorization_uri,
                ParameterSource = _authenticationHandler.CallbackParameterSource,
                RedirectUri = _redirectUri,
                StateCode = state_code
            };
            var result = await _signInHandler.SignInAsync(signin_context, cancellation_token).ConfigureAwait(false);
            // A null sign-in result leaves the callback URI null here instead of throwing.
            context = new AcquireTokenContext(_redirectUri, result?.CallbackUri, state_code);
        }

        // Acquire a new token
        var result_token = await _authenticationHandler.AcquireTokenAsync(context, cancellation_token).ConfigureAwait(false);

        // The flow's raw result is converted into the token type that the managers store.
        return TokenResultConverter.ToOAuthToken(result_token);
    }
}
