/*
 * Runs web-service calls on behalf of derived clients and keeps one shared Session authenticated.
 * ExecuteRequestAsync first calls EnsureAuthenticatedAsync, which logs in only when the session
 * has no token or its expiry time has passed, then hands the current token to the caller's request
 * delegate. A fault whose code is Core.SessionExpired clears the session, logs in again and
 * retries the delegate once. Any other fault or exception, including one from the retry, is logged
 * and returned as a RequestError result instead of being thrown. AuthenticateAsync writes the
 * token and expiry into the Session, so every client sharing that Session sees the refreshed
 * login.
 */
using PriraTor.Connectors.AlraVia.ContentServer.Library.Cws;
using PriraTor.Connectors.Sdk.Service;
using Microsoft.Extensions.Logging;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library;

public abstract class ClientBase(ILogger logger, Session session) {
	protected ILogger Logger { get; } = logger ?? throw new ArgumentNullException(nameof(logger));
	public Session Session { get; } = session ?? throw new ArgumentNullException(nameof(session));

	private async Task<ClientResult> EnsureAuthenticatedAsync() {
		if (!Session.IsAuthenticated || Session.HasExpired) {
			return await AuthenticateAsync().ConfigureAwait(false);
		}

		return ClientResult.Ok();
	}

	public async Task<ClientResult> AuthenticateAsync() {
		var handler = new AuthenticationHandler(Logger, Session.SessionParameters);
		var result = await handler.AuthenticateAsync().ConfigureAwait(false);

		if (result.Success) {
			Logger.LogInformation($"Authentication successful: ExpiryTime={result.Value.SessionExpiryDate}");
			Session.AuthenticationToken = result.Value.AuthenticationToken;
			Session.ExpiryTime = result.Value.SessionExpiryDate;
		} else {
			// On failure both values are cleared, so IsAuthenticated turns false and the next
			// request tries to log in again.
			Session.AuthenticationToken = null;
			Session.ExpiryTime = null;
		}

		return result;
	}

	protected async Task<ClientResult<TResult>> ExecuteRequestAsync<TResult>(RequestDelegate<TResult> request) {
		var auth_result = await EnsureAuthenticatedAsync().ConfigureAwait(false);

		// A failed login is returned as a typed result with the same status and message and a
		// default Value, and the delegate is never called.
		if (!auth_result.Success) {
			return auth_result.AsType<TResult>();
		}

		try {
			try {
				return ClientResult.Ok(await request(Session.GetAuthenticationToken()).ConfigureAwait(false));
			} catch (FaultException fault) when (fault.Code.Name.Equals("Core.SessionExpired", StringComparison.InvariantCultureIgnoreCase)) {
				Logger.LogInformation("Invalidating expired session");
				Session.Invalidate();
				auth_result = await AuthenticateAsync().ConfigureAwait(false);

				if (!auth_result.Success) {
					return auth_result.AsType<TResult>();
				}

				Logger.LogInformation("Executing request (second attempt)");
				return ClientResult.Ok(await request(Session.GetAuthenticationToken()).ConfigureAwait(false));
			}
		} catch (FaultException fault) {
			Logger.LogWarning(fault, fault.ToString());
			Logger.LogWarning($"WCF Fault: Code={fault.Code.Name} SubCode={fault.Code.SubCode?.Name}");
			return ClientResult.Error<TResult>(StatusCodes.RequestError, fault.Message);
		} catch (Exception ex) {
			Logger.LogWarning(ex, ex.ToString());
			return ClientResult.Error<TResult>(StatusCodes.RequestError, ex.Message);
		}
	}

	protected delegate Task<TResult> RequestDelegate<TResult>(ConvertableAuthenticationToken authentication_token);
}
