/*
 * Logs in to the content server's web services by the configured authentication type and returns a
 * token with its session expiry date. AuthenticateAsync picks a login path, can swap the resulting
 * token for one that impersonates another user, and turns any fault or exception into a
 * RequestError result. Each service-based path ends with a session-expiry request, and the token
 * kept is the one echoed back in that response's authentication header. Both WCF clients are built
 * lazily from the session parameters, so a handler opens only the clients its chosen path uses.
 */
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using WebServices.Cws.Authentication;
using PriraTor.Connectors.Sdk.Service;
using Microsoft.Extensions.Logging;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Cws;

public class AuthenticationHandler(ILogger logger, SessionParameters session_parameters) {
	private readonly ILogger _logger = logger;
	private readonly SessionParameters _sessionParameters = session_parameters;

	/// <summary>
	/// Client for the authentication endpoint, used by every path except Windows login without
	/// impersonation; its binding follows the HTTPS and Windows-authentication settings and never
	/// uses MTOM.
	/// </summary>
	private readonly Lazy<AuthenticationClient> _authenticatonClient = new(() => {
		return new AuthenticationClient(
			WcfBindingHelper.CreateBasicHttpBinding(session_parameters.UseHttps(), session_parameters.UseWindowsAuthentication(), false),
			session_parameters.AuthenticationEndpointAddress()
		);
	});

	/// <summary>
	/// Client for the directory-services authentication endpoint, needed only by
	/// OtdsAuthenticateAsync; it never uses Windows credentials and takes its HTTPS flag from the
	/// OTDS settings.
	/// </summary>
	private readonly Lazy<WebServices.Otds.Authentication.AuthenticationClient> _otdsAuthenticatonClient = new(() => {
		return new WebServices.Otds.Authentication.AuthenticationClient(
			WcfBindingHelper.CreateBasicHttpBinding(session_parameters.OtdsUseHttps(), false, false),
			session_parameters.OTDirectoryServicesEndpointAddress()
		);
	});

	public async Task<ClientResult<AuthenticationResult>> AuthenticateAsync() {
		try {
			AuthenticationResult authentication_result;

			switch (_sessionParameters.AuthenticationType) {
				// Windows login makes no service call here, so the result carries a null token and
				// a null expiry.
				case AuthenticationTypes.Windows:
					_logger.LogInformation("Using Windows authentication");
					authentication_result = new AuthenticationResult {
						AuthenticationToken = null,
						SessionExpiryDate = null,
					};
					break;

				case AuthenticationTypes.AlraViaDirectoryServices:
					authentication_result = await OtdsAuthenticateAsync(_sessionParameters.Username, _sessionParameters.Password).ConfigureAwait(false);
					break;

				// Any type not matched above falls back to user name and password login.
				case AuthenticationTypes.Credentials:
				default:
					authentication_result = await AuthenticateUserAsync(_sessionParameters.Username, _sessionParameters.Password).ConfigureAwait(false);
					break;
			}

			// Impersonation runs after whichever login above succeeded and replaces its result
			// with the impersonated user's token and expiry.
			if (!string.IsNullOrEmpty(_sessionParameters.ImpersonateUser)) {
				authentication_result = await ImpersonateUserAsync(authentication_result.AuthenticationToken, _sessionParameters.ImpersonateUser).ConfigureAwait(false);
			}

			return ClientResult.Ok(authentication_result);
		} catch (FaultException fault) {
			_logger.LogWarning(fault, fault.ToString());
			_logger.LogWarning($"WCF Fault: Code='{fault.Code.Name}' SubCode='{fault.Code.SubCode?.Name}')");
			return ClientResult.Error<AuthenticationResult>(fault.Message);
		} catch (Exception ex) {
			_logger.LogWarning(ex, ex.ToString());
			return ClientResult.Error<AuthenticationResult>(ex.Message);
		}
	}

	private async Task<AuthenticationResult> AuthenticateUserAsync(string username, string password) {
		_logger.LogInformation("Authenticating user '" + username + "'");
		var authenticate_response = await _authenticatonClient.Value.AuthenticateUserAsync(new AuthenticateUserRequest { userName = username, userPassword = password }).ConfigureAwait(false);

		_logger.LogInformation("Getting session expiry date");
		var session_expiry_response = await _authenticatonClient.Value.GetSessionExpirationDateAsync(new GetSessionExpirationDateRequest {
			OTAuthentication = new OTAuthentication {
				AuthenticationToken = authenticate_response.AuthenticateUserResult
			}
		}).ConfigureAwait(false);

		// GetSessionExpirationDate is sent with the token from AuthenticateUser, and the token
		// kept is the one in that response's header, which is null when the header is absent.
		return new AuthenticationResult {
			AuthenticationToken = session_expiry_response.OTAuthentication?.AuthenticationToken,
			SessionExpiryDate = session_expiry_response.GetSessionExpirationDateResult,
		};
	}

	private async Task<AuthenticationResult> OtdsAuthenticateAsync(string username, string password) {
		_logger.LogInformation($"Authenticating with OTDS service '{_otdsAuthenticatonClient.Value.Endpoint.Address.Uri}', Username = '{username}'");
		// An empty authentication header goes with the OTDS request, and the token comes back in
		// the response's header.
		var ot_authentication = new WebServices.Otds.Authentication.OTAuthentication();
		var authenticateResponse = await _otdsAuthenticatonClient.Value.AuthenticateAsync(new WebServices.Otds.Authentication.AuthenticateRequest {
			OTAuthentication = ot_authentication,
			username = username,
			password = password,
		}).ConfigureAwait(false);

		_logger.LogDebug("Validating user token");
		// ValidateUser turns the OTDS token into the token passed as AuthenticationToken to the
		// expiry request below.
		var validateResponse = await _authenticatonClient.Value.ValidateUserAsync(new ValidateUserRequest {
			capToken = authenticateResponse.OTAuthentication.AuthenticationToken
		}).ConfigureAwait(false);

		_logger.LogInformation("Getting session expiry date");
		var sessionExpiryResponse = await _authenticatonClient.Value.GetSessionExpirationDateAsync(new GetSessionExpirationDateRequest {
			OTAuthentication = new WebServices.Cws.Authentication.OTAuthentication {
				AuthenticationToken = validateResponse.ValidateUserResult
			}
		}).ConfigureAwait(false);

		return new AuthenticationResult {
			AuthenticationToken = sessionExpiryResponse.OTAuthentication?.AuthenticationToken,
			SessionExpiryDate = sessionExpiryResponse.GetSessionExpirationDateResult,
		};
	}

	private async Task<AuthenticationResult> ImpersonateUserAsync(string authentication_token, string username) {
		_logger.LogInformation("Impersonating user '" + username + "'");
		var impersonateResponse = await _authenticatonClient.Value.ImpersonateUserAsync(new ImpersonateUserRequest {
			OTAuthentication = new OTAuthentication {
				AuthenticationToken = authentication_token
			},
			userName = username
		}).ConfigureAwait(false);
		// From here on the impersonated token is used, so the expiry date returned belongs to the
		// impersonated session.
		authentication_token = impersonateResponse.ImpersonateUserResult;

		var session_expiry_response = await _authenticatonClient.Value.GetSessionExpirationDateAsync(new GetSessionExpirationDateRequest {
			OTAuthentication = new OTAuthentication {
				AuthenticationToken = authentication_token
			}
		}).ConfigureAwait(false);

		return new AuthenticationResult {
			AuthenticationToken = session_expiry_response.OTAuthentication?.AuthenticationToken,
			SessionExpiryDate = session_expiry_response.GetSessionExpirationDateResult,
		};
	}
}
