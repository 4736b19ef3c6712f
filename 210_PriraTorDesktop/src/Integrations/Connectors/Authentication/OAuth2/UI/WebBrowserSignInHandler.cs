using System.Diagnostics;
using System.Net;
using System.Text;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.Connectors.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Integrations.Connectors.Authentication.OAuth2.UI;

/// <summary>
/// Performs OAuth2 sign in in the user's own web browser: the authorisation page is opened in the browser and the
/// redirect back to this machine (a loopback http address) is caught by a local listener, while a wait dialog lets the
/// user cancel. A redirect this handler cannot catch (not a loopback http address, or parameters in the fragment,
/// which a browser never sends) is left to the next handler: the result is then null.
/// </summary>
internal class WebBrowserSignInHandler : IOAuth2SignInHandler
{
    private readonly ILogger _logger;
    private readonly IWaitDialogService _waitDialogService;
    private readonly IntPtr _ownerHandle;

    public WebBrowserSignInHandler(ILogger logger, IWaitDialogService wait_dialog_service, IntPtr owner_handle)
    {
        _logger = logger;
        _waitDialogService = wait_dialog_service;
        _ownerHandle = owner_handle;
    }

    public async Task<SignInResult?> SignInAsync(SignInContext context, CancellationToken cancellation_token)
    {
        if (context.ParameterSource != OAuth2CallbackParameterSource.QueryString
            || !Uri.TryCreate(context.RedirectUri, UriKind.Absolute, out var redirect_uri)
            || redirect_uri.Scheme != Uri.UriSchemeHttp || !redirect_uri.IsLoopback)
        {
            return null;
        }

        using var listener = new HttpListener();
        listener.Prefixes.Add($"{redirect_uri.Scheme}://{redirect_uri.Host}:{redirect_uri.Port}/");
        listener.Start();

        var wait_context = new WaitDialogContext
        {
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellation_token),
            CompletionTokenSource = new CancellationTokenSource()
        };

        _logger.LogInformation("Opening the sign in page in the web browser");
        Process.Start(new ProcessStartInfo(context.AuthorizationUri.AbsoluteUri) { UseShellExecute = true });
        var dialog_thread = ShowWaitDialogOnNewThread(wait_context);
        try
        {
            var request_task = listener.GetContextAsync();
            var cancelled_task = Task.Delay(Timeout.Infinite, wait_context.CancellationTokenSource.Token);
            if (await Task.WhenAny(request_task, cancelled_task).ConfigureAwait(false) != request_task)
            {
                throw new OperationCanceledException("Sign in was cancelled");
            }

            var request_context = await request_task.ConfigureAwait(false);
            var page = Encoding.UTF8.GetBytes("<html><body>Sign in is complete. You may close this window.</body></html>");
            request_context.Response.ContentType = "text/html; charset=utf-8";
            request_context.Response.ContentLength64 = page.Length;
            await request_context.Response.OutputStream.WriteAsync(page, CancellationToken.None).ConfigureAwait(false);
            request_context.Response.Close();

            return new SignInResult { CallbackUri = request_context.Request.Url! };
        }
        finally
        {
            // Closes the wait dialog whichever way the wait ended.
            wait_context.CompletionTokenSource.Cancel();
            dialog_thread.Join();
            listener.Stop();
            wait_context.CancellationTokenSource.Dispose();
            wait_context.CompletionTokenSource.Dispose();
        }
    }

    private Thread ShowWaitDialogOnNewThread(WaitDialogContext wait_context)
    {
        var thread = new Thread(() => _waitDialogService.ShowDialog(wait_context.CancellationTokenSource, wait_context.CompletionTokenSource.Token, _ownerHandle))
        {
            Name = "OAuthWaitDialog",
            IsBackground = true
        };
        thread.TrySetApartmentState(ApartmentState.STA);
        thread.Start();
        return thread;
    }
}
