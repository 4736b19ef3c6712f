/*
 * Logs in to an IMAP server with XOAUTH2, sending the OAuth2 handler's access token in place of a
 * password. AuthenticateAsync tries once. If that fails, it logs the client's error text,
 * invalidates the token and tries exactly once more, so a token the server rejects before its
 * local expiry gets replaced.
 */
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.Logging;

namespace ImapConnector.Imap.Authentication;

internal class XOAuth2AuthenticationHandler(
	ILogger logger,
	string username,
	IOAuth2AuthenticationHandler authentication_handler) : IAuthenticationHandler
{
	private readonly ILogger _logger = logger;
	private readonly string _username = username;
	private readonly IOAuth2AuthenticationHandler _authenticationHandler = authentication_handler;

	public async Task<bool> AuthenticateAsync(Chilkat.Imap imap, CancellationToken cancellation_token)
	{
		bool result = await AuthenticateAsyncCore(imap, cancellation_token).ConfigureAwait(false);
		if (!result)
		{
			_logger.LogWarning(imap.LastErrorText);
			// We have a token, but must have expired
			// by some other means than our local dateTime comparison
			// invalidate token and try to get a new one and retry
			await _authenticationHandler.InvalidateTokenAsync(cancellation_token).ConfigureAwait(false);
			result = await AuthenticateAsyncCore(imap, cancellation_token);
		}

		return result;
	}

	public async Task<bool> AuthenticateAsyncCore(Chilkat.Imap imap, CancellationToken cancellation_token)
	{
		_logger.LogInformation($"Authenticating using XOAUTH method. User='{_username}'");
		imap.AuthMethod = "XOAUTH2";
		// GetOrRenewTokenAsync runs on every attempt, so after invalidation the retry receives a
		// newly obtained token rather than the rejected one.
		IOAuth2Token token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false);
		IOAuth2Token oauth_token = token;
		return await Task.Run(() => imap.Login(_username, oauth_token.AccessToken)).ConfigureAwait(false);
	}
}
