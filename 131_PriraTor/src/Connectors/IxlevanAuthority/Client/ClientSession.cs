using Ixlevan.Authority.WebApi;
using PriraTor.Connectors.IxlevanAuthority.Library;
using PriraTor.Connectors.IxlevanAuthority.UI.WinForms;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.IxlevanAuthority.Client
{
    /// <summary>
    /// Holds single instance of authorisation token, active for current ingestion job. All
    /// client actions will use this same session. Client session object will be created when
    /// connector receives first action from the client.
    /// </summary>
    internal class ClientSession : ISession
    {
        public ClientSession(ILogger logger)
        {
            _logger = logger;
            _clientHelper = new AuthorityClientHelper(logger);
        }

        private readonly ILogger _logger;

        private readonly AuthorityClientHelper _clientHelper;

        #region Public Properties

        public AuthDrixConfiguration AuthDrixConfig { get; } = new AuthDrixConfiguration();

        public WebApiConfiguration WebApiConfig { get; } = new WebApiConfiguration();

        public RabbitMqConfiguration RabbitMqConfig { get; } = new RabbitMqConfiguration();

        public IAuthorityClient Client { get; set; }

        public bool LoginCancelled { get; private set; }

        public AuthorisationToken Token { get; set; }

        Uri ISession.ApiBaseUrl => WebApiConfig.ApiBaseUrl;

        #endregion


        #region Public Methods

        public async Task<string> GetAccessToken(CancellationToken cancellation_token)
        {
            try
            {
                bool token_has_expired = false;

                // A token that has expired is treated the same as no token: it is cleared below
                // and a fresh login is made before any access token is returned.
                if ((Token != null) && Token.HasExpired)
                {
                    _logger.LogInformation($"Access token expired at {Token.ExpiryDate}");
                    token_has_expired = true;
                }

                if ((Token == null) || token_has_expired)
                {
                    // Cleared first so that a failed or cancelled login leaves no stale token
                    // behind for the next call.
                    Token = null;

                    // We can automatically apply login credentials if they were explicitly provided in settings
                    if (!string.IsNullOrEmpty(WebApiConfig.Username))
                    {
                        await LoginAsync(cancellation_token).ConfigureAwait(false);
                    }
                    else
                    {
                        // Call form on a new thread because the User Interface assembly references
                        // the Connectors Sdk assembly which uses WinForms and thus we're not allowed
                        // to run a mesage loop on this thread now as will we have called
                        // Appliction.Run earlier
                        ShowFormOnNewThread(RunLoginFormMessageLoop);
                    }
                }

                // Token is set by either login path; a failed automatic login throws instead, and
                // a cancelled dialog throws OperationCanceledException, so reaching here means a
                // token is present unless the dialog thread hit an exception of its own.
                return Token.AccessToken;
            }
            catch (OperationCanceledException)
            {
                // This exception is thrown when the user cancels login
                // and is expected by the client
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Do not call Application.Run on this thread. Have to wait until after Appliction.Run has returned.
        /// </summary>
        /// <param name="show_form_method"></param>
        /// <exception cref="OperationCanceledException"></exception>
        private void ShowFormOnNewThread(ThreadStart show_form_method)
        {
            // Reset before every prompt so a cancellation from an earlier prompt is not reported
            // again.
            LoginCancelled = false;

            Thread form_thread = new Thread(show_form_method)
            {
                Name = "LoginForm",
                IsBackground = true
            };

            // Windows Forms needs a single-threaded apartment for its message loop and dialogs.
            form_thread.SetApartmentState(ApartmentState.STA);
            form_thread.Start();

            // Blocks the caller until the dialog closes, so Token and LoginCancelled are final by
            // the time they are read below.
            form_thread.Join();

            if (LoginCancelled)
            {
                throw new OperationCanceledException("User cancelled login prompt");
            }
        }

        /// <summary>
        /// Runs on the dialog thread. Any exception is logged and swallowed, leaving LoginCancelled
        /// false and Token unset, so the caller sees no cancellation.
        /// </summary>
        private void RunLoginFormMessageLoop()
        {
            try
            {
                using (Login_Form dialog = new Login_Form(_logger, LoginFormCallback))
                {
                    System.Windows.Forms.Application.Run(dialog);

                    if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        Token = dialog.Token;
                    }
                    else
                    {
                        // Any result other than OK, including the window being closed, counts as a
                        // cancellation.
                        LoginCancelled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }
        }

        private Task<LoginResult> LoginFormCallback(Ixlevan.Authority.WebApi.Models.LoginRequest credentials, CancellationToken cancellation_token)
        {
            return WebApiHelper.LoginAsync(_logger, WebApiConfig.ApiBaseUrl, credentials, cancellation_token);
        }

        private async Task LoginAsync(CancellationToken cancellation_token)
        {
            var credentials = new Ixlevan.Authority.WebApi.Models.LoginRequest()
            {
                UserName = WebApiConfig.Username,
                Password = WebApiConfig.Password
            };

            LoginResult login_result = await WebApiHelper.LoginAsync(_logger, WebApiConfig.ApiBaseUrl, credentials, cancellation_token).ConfigureAwait(false);

            if (login_result.Success)
            {
                _logger.LogInformation($"Login successful. Token expires at {login_result.Token.ExpiryDate}");
                Token = login_result.Token;
            }
            else
            {
                _logger.LogWarning("Login failed - " + string.Join(Environment.NewLine, login_result.Errors) + ".");
                // The detailed errors go only to the log; callers get a generic failure message.
                throw new Exception("Login failed.");
            }
        }

        public bool EnsureNativeClient(out string error_message)
        {
            // Any running utility process is stopped first so Initialise starts from a fresh
            // instance.
            _clientHelper.KillClientUtility();

            return Client.Initialise(out error_message);
        }

        public void KillNativeClient()
        {
            _logger.LogInformation("Killing native client processes");
            _clientHelper.KillClientUtility();
            _clientHelper.KillActiveXProcess();
        }

        #endregion

    }
}
