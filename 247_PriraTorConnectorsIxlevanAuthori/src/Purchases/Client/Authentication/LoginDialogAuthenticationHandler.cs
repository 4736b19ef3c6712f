using System.Windows.Forms;
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.IxlevanAuthority.Authentication;
using PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;
using PriraTor.Connectors.IxlevanAuthority.UI.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Authentication;

/// <summary>
/// Login handler that prompts with a dialog when no username is saved and otherwise signs in with
/// the saved credentials.
/// </summary>
public class LoginDialogAuthenticationHandler : LoginAuthenticationHandler
{
    private bool _formCancelled;

    public LoginDialogAuthenticationHandler(ILogger logger, LoginAuthenticationOptions options, LoginClient client, LoginSessionData session_data) :
        base(logger, options, client, session_data)
    {
    }

    protected override async Task LoginAsync(CancellationToken cancellation_token)
    {
        if (string.IsNullOrEmpty(_options.Username))
        {
            // If there is no username saved then ask the user to login
            ShowFormOnNewThread(RunLoginFormMessageLoop);
        }
        else
        {
            // Otherwise try to login with the saved credentials
            await base.LoginAsync(cancellation_token).ConfigureAwait(false);
        }
    }

    private void ShowFormOnNewThread(ThreadStart show_form_method)
    {
        // Reset before each prompt so a cancel from an earlier prompt does not cancel this one.
        _formCancelled = false;

        // Show the form in a new thread as we must not block the current thread (e.g. the main UI thread)
        Thread thread = new(show_form_method)
        {
            IsBackground = true
        };
        // See https://docs.microsoft.com/en-us/dotnet/api/system.windows.forms.application.run
        thread.SetApartmentState(ApartmentState.STA);
        // Application.Run needs a single-threaded apartment thread for the form's message loop.
        thread.Start();

        // We wait for the thread to join so we can continue to run sequential code in a single thread
        thread.Join();

        // The flag is only read after Join, so the form thread has finished writing it.
        if (_formCancelled)
        {
            // Exceptions are dangerous but it is much easier to interrupt our code than to add all of the checks/handling for not logging in properly
            throw new OperationCanceledException("User cancelled login prompt");
        }
    }

    /// <summary>
    /// Runs on the form thread; a closed form without OK marks the prompt as cancelled, while an
    /// exception is only logged and leaves both Token and the flag unchanged.
    /// </summary>
    private void RunLoginFormMessageLoop()
    {
        try
        {
            // Show the login screen
            using Login_Form form = new(_logger, _client);
            Application.Run(form);

            if (form.DialogResult == DialogResult.OK)
            {
                Token = form.Token;
            }
            else
            {
                _formCancelled = true;
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, $"{ex}");
        }
    }
}
