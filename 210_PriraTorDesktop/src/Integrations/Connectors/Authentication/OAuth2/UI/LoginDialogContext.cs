using PriraTor.Core.Integrations.Connectors;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Desktop.Integrations.Connectors.Authentication.OAuth2.UI;

/// <summary>
/// Holds URLs used by the <see cref="LoginDialogSignInHandler"/>
/// </summary>
internal class LoginDialogContext
{
    /// <summary>
    /// Filled from the sign-in context before the dialog opens. Success and CallbackUri are written
    /// back by the thread that shows it.
    /// </summary>
    public required Uri AuthorizationUri { get; init; }
    public required Uri RedirectUri { get; init; }
    public bool Success { get; set; }
    public Uri? CallbackUri { get; set; }
}
