/*
 * Drives the authentication panel for one integration connection: after Load it records whether
 * the integration supports connection testing, OAuth sign-in or both, and shows a status line
 * derived from the stored OAuth token. Sign-in, sign-out and connection testing are async
 * commands, enabled only while their support flag is set and the view model is not busy.
 * Connection tests run through the supplied waitable task executor, which provides the
 * cancellation token. Sign-in and sign-out each build a new sign-in manager for the integration
 * and connection ids. Errors are logged and not rethrown.
 */
using System.Windows.Controls;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Desktop.UI;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.UI.Wpf.Framework;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Integrations.UI.Wpf;

internal class IntegrationAuthenticationPresenter : PresenterBaseDeprecated<IntegrationAuthenticationViewModel, UserControl>
{
	private readonly ConnectorServices _connectorServices;

	private readonly string _connectionId;

	private readonly ILogger _logger;

	private readonly IUserWaitableTaskExecutor _userWaitableTaskExecutor;

	/// <summary>
	/// Set by Load. The support flags that enable the commands are set only when it is non-null, so
	/// the handlers dereference it directly.
	/// </summary>
	private IIntegrationWrapper _integration;

	private IntegrationContext _integrationContext;

	private IIntegrationSettings _connectionSettings;

	private OAuth2AuthenticationOptions _authenticationOptions;

	public IntegrationAuthenticationPresenter( ConnectorServices connector_services, string connection_id, ILogger logger, IUserWaitableTaskExecutor user_waitable_task_executor )
	{
		_connectorServices = connector_services;
		_connectionId = connection_id;
		_logger = logger;
		_userWaitableTaskExecutor = user_waitable_task_executor;
		base.ViewModel = new IntegrationAuthenticationViewModel
		{
			SignInCommand = Register( new AsyncDelegateCommand( SignIn, () => base.ViewModel.SupportsOAuthAuthentication && !base.ViewModel.IsBusy ), "SupportsOAuthAuthentication", "IsBusy"),
			SignOutCommand = Register( new AsyncDelegateCommand( SignOut, () => base.ViewModel.SupportsOAuthAuthentication && !base.ViewModel.IsBusy ), "SupportsOAuthAuthentication", "IsBusy"),
			TestConnectionCommand = Register( new AsyncDelegateCommand( TestConnection, () => base.ViewModel.SupportsConnectionTesting && !base.ViewModel.IsBusy ), "SupportsConnectionTesting", "IsBusy" )
		};
		AttachViewModelEvents();
	}

	public bool IsSupported => base.ViewModel.IsSupported;

	public void Clear()
	{
		_integration = null;
		_authenticationOptions = null;
		base.ViewModel.IsSupported = false;
		base.ViewModel.ConnectionStatus = string.Empty;
		base.ViewModel.HasConnectionError = false;
	}

	public void Load( IIntegrationWrapper integration, IntegrationContext context, IIntegrationSettings connection_settings )
	{
		// Clear runs first, dropping the previous integration, its options and its status text
		// before the new values are stored.
		Clear();
		try
		{
			_integration = integration;
			_integrationContext = context;
			_connectionSettings = connection_settings;
			if (integration != null)
			{
				// A null result means the integration offers no OAuth sign-in; IsSupported becomes
				// true if either testing or OAuth is available.
				_authenticationOptions = integration.GetAuthenticationOptions( context, connection_settings );
				if (integration.ConnectionTestable( context ))
				{
					base.ViewModel.IsSupported = true;
					base.ViewModel.SupportsConnectionTesting = true;
				}
				if (_authenticationOptions != null)
				{
					base.ViewModel.IsSupported = true;
					base.ViewModel.SupportsOAuthAuthentication = true;
					RefreshConnectionStatus();
				}
			}
		}
		catch (Exception ex)
		{
			_logger.LogError( "{ex}", ex );
		}
	}

	private void RefreshConnectionStatus()
	{
		base.ViewModel.ConnectionStatus = string.Empty;
		base.ViewModel.HasConnectionError = false;
		try
		{
			if (_authenticationOptions != null)
			{
				// Waits synchronously for the token stored for this integration and connection,
				// then turns it into status text.
				OAuthToken token = _connectorServices.CreateOAuth2TokenManager( _integration.Id, _connectionId ).GetAsync().GetAwaiter().GetResult();
				UpdateConnectionStatusFromTokenAllowingNull( token );
			}
		}
		catch (Exception ex)
		{
			_logger.LogError( "{ex}", ex );
		}
	}

	private void UpdateConnectionStatusFromTokenAllowingNull( OAuthToken token )
	{
		// The status defaults to "Not signed in.", so a null token, as after sign-out, leaves that
		// text.
		base.ViewModel.ConnectionStatus = "Not signed in.";
		base.ViewModel.HasConnectionError = false;
		if (token == null)
		{
			return;
		}
		if (!string.IsNullOrEmpty( token.ErrorCode ))
		{
			base.ViewModel.ConnectionStatus = "[" + token.ErrorCode + "] " + token.ErrorDescription;
			base.ViewModel.HasConnectionError = true;
		}
		else if (!string.IsNullOrEmpty( token.AccessToken ))
		{
			// Example: a token that expired an hour ago shows its expiry in local time with a
			// renewal note, a future expiry shows as signed in, and an access token without expiry
			// shows as having none. A token with neither an error code nor an access token keeps
			// the default text.
			if (token.ExpiresAt.HasValue && token.ExpiresAt.Value < DateTimeOffset.Now)
			{
				IntegrationAuthenticationViewModel viewModel = base.ViewModel;
				DateTimeOffset? expiresAt = token.ExpiresAt;
				viewModel.ConnectionStatus = "Token expired at " + expiresAt.Value.ToLocalTime().ToString( "G" ) + ". Will attempt to renew on next use.";
			}
			else if (token.ExpiresAt.HasValue)
			{
				IntegrationAuthenticationViewModel viewModel2 = base.ViewModel;
				DateTimeOffset? expiresAt = token.ExpiresAt;
				viewModel2.ConnectionStatus = "Signed in. Token expires at " + expiresAt.Value.ToLocalTime().ToString( "G" ) + ".";
			}
			else if (!token.ExpiresAt.HasValue)
			{
				base.ViewModel.ConnectionStatus = "Signed in. Token has no expiry.";
			}
		}
	}

	private async Task TestConnection()
	{
		try
		{
			base.ViewModel.IsBusy = true;
			base.ViewModel.HasConnectionError = false;
			base.ViewModel.ConnectionStatus = "Testing Connection ...";
			(bool IsConnected, string Message) result = await _userWaitableTaskExecutor.ExecuteAsync((CancellationTokenSource cancellation_token_source) => _integration.TestConnection(_integrationContext, _connectionSettings, cancellation_token_source.Token));
			bool is_connected = result.IsConnected;
			string message = result.Message;
			base.ViewModel.ConnectionStatus = (is_connected ? "Connection Test successful" : ("Connection Test failed: " + message));
			base.ViewModel.HasConnectionError = !is_connected;
		}
		catch (OperationCanceledException error)
		{
			// Cancellation leaves HasConnectionError false, as it was set before the test started.
			base.ViewModel.ConnectionStatus = "Connection Test cancelled";
			_logger.LogDebug( "(suppressed error) {error}", error );
		}
		catch (Exception ex)
		{
			base.ViewModel.HasConnectionError = true;
			base.ViewModel.ConnectionStatus = "Connection Test failed: " + ex.Message;
			_logger.LogError( "{ex}", ex );
		}
		finally
		{
			// IsBusy is reset on every path, so the commands become available again.
			base.ViewModel.IsBusy = false;
		}
	}

	private async Task SignIn()
	{
		try
		{
			using (OAuth2SignInManager signin_manager = CreateSignInManager())
			{
				// The interactive path opens the authorization URL through the sign-in handler
				// with a new state code and exchanges the returned callback URI for a token; the
				// other path gets the token from an empty context.
				if (signin_manager.RequiresUserInteraction)
				{
					string state_code = new UniqueOAuthStateGenerator().Generate();
					string redirect_uri = _authenticationOptions.DesktopRedirectUri ?? string.Empty;
					Uri authorizationUri = signin_manager.GetAuthorizationUrl(redirect_uri, state_code);
					SignInContext signin_context = new SignInContext
					{
						AuthorizationUri = authorizationUri,
						ParameterSource = signin_manager.GetCallbackParameterSource(),
						RedirectUri = redirect_uri,
						StateCode = state_code
					};
					SignInResult sign_in_result = await _connectorServices.CreateOAuthSignInHandler(redirect_listen: false, IntPtr.Zero).SignInAsync(signin_context);
					// The callback URI returned by the sign-in handler is paired with the same
					// redirect URI and state code that built the authorization URL.
					AcquireTokenContext callback_context = new AcquireTokenContext(redirect_uri, sign_in_result.CallbackUri!, state_code);
					OAuthToken token2 = await signin_manager.HandleCallbackAsync(callback_context).ConfigureAwait(continueOnCapturedContext: false);
					UpdateConnectionStatusFromTokenAllowingNull(token2);
				}
				else
				{
					OAuthToken token = await signin_manager.HandleCallbackAsync(AcquireTokenContext.Empty).ConfigureAwait(continueOnCapturedContext: false);
					UpdateConnectionStatusFromTokenAllowingNull(token);
				}
			}
		}
		catch (OperationCanceledException error)
		{
			// A cancelled sign-in is only logged at debug level, and the status text stays as it
			// was.
			_logger.LogDebug( "(suppressed error) {error}", error );
		}
		catch (Exception ex)
		{
			_logger.LogError( "{ex}", ex );
		}
	}

	private async Task SignOut()
	{
		try
		{
			using OAuth2SignInManager signin_manager = CreateSignInManager();
			await signin_manager.SignOut().ConfigureAwait(continueOnCapturedContext: false);
			// Passing null resets the status to "Not signed in.".
			UpdateConnectionStatusFromTokenAllowingNull(null);
		}
		catch (Exception ex)
		{
			_logger.LogError( "{ex}", ex );
		}
	}

	private OAuth2SignInManager CreateSignInManager()
	{
		// A new manager is built on each call from the current integration id, connection id and
		// options, and the caller's using block disposes it.
		return new OAuth2SignInManagerFactory( _logger, new OAuth2AuthorisationFlowFactory( _logger, new TokenEndpointClientFactory( _logger ) ), _connectorServices.TokenManagerServiceFactory ).Create( _integration.Id, _connectionId, _authenticationOptions );
	}
}
