using PriraTor.Core.Integrations.Connectors;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Desktop.Integrations.UI.Wpf;

/// <summary>
/// The forms the integration sign-in presenter calls: the token, sign-in and sign-out calls with no cancellation (the
/// presenter's own sign in is not cancelled from outside; the user cancels in the sign-in window), and the sign-in
/// handler asked for by whether the caller listens for the redirect itself.
/// </summary>
internal static class IntegrationAuthenticationCallerForms
{
    public static Task<OAuthToken> GetAsync(this OAuth2TokenManager token_manager)
        => token_manager.GetAsync(CancellationToken.None);

    public static Task<SignInResult> SignInAsync(this IOAuth2SignInHandler sign_in_handler, SignInContext context)
        => sign_in_handler.SignInAsync(context, CancellationToken.None);

    public static Task<OAuthToken> HandleCallbackAsync(this OAuth2SignInManager sign_in_manager, AcquireTokenContext context)
        => sign_in_manager.HandleCallbackAsync(context, CancellationToken.None);

    public static Task SignOut(this OAuth2SignInManager sign_in_manager)
        => sign_in_manager.SignOut(CancellationToken.None);

    /// <summary>
    /// The interactive desktop handler: the desktop's handlers catch the redirect themselves (in the user's browser on
    /// a loopback address, else in the login window), so a caller that does not listen for it gets that handler.
    /// </summary>
    public static IOAuth2SignInHandler CreateOAuthSignInHandler(this ConnectorServices connector_services, bool redirect_listen, IntPtr owner_handle)
        => connector_services.CreateOAuthSignInHandler(is_headless: false, owner_handle);
}
