// Written for the build: the dialog services that the sign-in handlers (WebBrowserSignInHandler,
// LoginDialogSignInHandler) take and that Integrations/Connectors/UI implements; no part declares them.
namespace PriraTor.Integrations.Connectors.Client;

/// <summary>Shows a cancellable wait dialog while a sign-in runs in the browser.</summary>
public interface IWaitDialogService
{
    bool? ShowDialog(CancellationTokenSource cancellation_token_source, CancellationToken abort_token, IntPtr? owner_handle = null);
}

/// <summary>A wait dialog that another thread can close.</summary>
public interface IWaitDialog
{
    void SafeClose();
}

/// <summary>Shows the embedded OAuth sign-in window and returns where it was redirected.</summary>
public interface IOAuthLoginWindowService
{
    (bool? Success, Uri? RedirectedToUri) ShowWindow(Uri authorization_uri, Uri redirect_uri, IntPtr? owner_handle = null);
}
