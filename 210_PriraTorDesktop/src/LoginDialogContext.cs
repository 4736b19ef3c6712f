/*
 * Carries a login dialog's URIs in and its outcome back.
 */
using System;

class LoginDialogContext
{
    public Uri AuthorizationUri { get; init; }
    public Uri? RedirectUri { get; init; }
    public bool Success { get; set; }
    public Uri? CallbackUri { get; set; }
}
