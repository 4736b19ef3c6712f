using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.Connectors.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Integrations.Connectors.Authentication.OAuth2.UI;

/// <summary>
/// Performs OAuth2 sign in and authentication of the user by directing the user to a popup dialog.
/// </summary>
internal class LoginDialogSignInHandler : IOAuth2SignInHandler
{
    private readonly ILogger _logger;
    private readonly IOAuthLoginWindowService _loginWindowService;
    private readonly IntPtr _ownerHandle;


    public LoginDialogSignInHandler(ILogger logger, IOAuthLoginWindowService login_window_service, IntPtr owner_handle)
    {
        _logger = logger;
        _loginWindowService = login_window_service;
        _ownerHandle = owner_handle;
    }

    public Task<SignInResult> SignInAsync(SignInContext context, CancellationToken cancellation_token)
    {
        // RedirectUri must be absolute. Otherwise the Uri constructor throws before any window is
        // shown.
        var login_context = new LoginDialogContext
        {
            AuthorizationUri = context.AuthorizationUri,
            RedirectUri = new Uri(context.RedirectUri, UriKind.Absolute)
        };
        // Able to launch login dialogue on current thread (if STA) or a new STA thread
        if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
        {
            ShowLoginWindow(login_context, _ownerHandle);
        }
        else
        {
            // Win WPF on a new STA thread. Bit clunky but without making all the connector code async or a major architectural refinement
            // that's the way it must be
            ShowLoginWindowOnNewThread(login_context);
        }
        // Any result other than true, including a null dialog result, is reported as cancellation
        // rather than as an empty result.
        if (!login_context.Success) throw new OperationCanceledException("Login dialog was aborted");
        var result = new SignInResult
        {
            CallbackUri = login_context.CallbackUri
        };
        return Task.FromResult(result);
    }

    private void ShowLoginWindowOnNewThread(LoginDialogContext login_context)
    {
        var thread = new Thread(() => ShowLoginWindow(login_context, IntPtr.Zero))
        {
            Name = "OAuthLoginDialog"
        };
        thread.TrySetApartmentState(ApartmentState.STA);
        // Background, so an open dialog doesn't keep the process alive on exit.
        thread.IsBackground = true;
        _logger.LogInformation("Starting new STA thread");
        thread.Start();
        thread.Join();
    }

    private void ShowLoginWindow(LoginDialogContext login_context, IntPtr owner_handle)
    {
        _logger.LogInformation("Showing OAuth Login Window");
        var (success, callback_uri) = _loginWindowService.ShowWindow(login_context.AuthorizationUri, login_context.RedirectUri, owner_handle);
        // A null dialog result counts as failure.
        login_context.Success = success.GetValueOrDefault();
        login_context.CallbackUri = callback_uri;
    }
}
