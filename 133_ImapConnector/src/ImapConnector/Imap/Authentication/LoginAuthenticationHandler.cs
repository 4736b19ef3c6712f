/*
 * Logs in to an IMAP server with the SASL LOGIN mechanism, passing the configured username and
 * password to the Chilkat client's Login call.
 */
using Microsoft.Extensions.Logging;

namespace ImapConnector.Imap.Authentication;

internal class LoginAuthenticationOptions
{
	public string Username { get; init; }
	public string Password { get; init; }
}

/// <summary>
/// https://datatracker.ietf.org/doc/html/draft-murchison-sasl-login 
/// </summary>
internal class LoginAuthenticationHandler(
	ILogger logger,
	LoginAuthenticationOptions options) : IAuthenticationHandler
{
	private readonly ILogger _logger = logger;
	private LoginAuthenticationOptions _options = options;

	public async Task<bool> AuthenticateAsync(Chilkat.Imap imap, CancellationToken cancellation_token)
	{
		_logger.LogInformation($"Authenticating using LOGIN method. User='{_options.Username}'");
		imap.AuthMethod = "LOGIN";
		// Login blocks, so it runs on a worker thread through Task.Run; the returned bool is
		// Login's own success flag.
		return await Task.Run(() => imap.Login(_options.Username, _options.Password)).ConfigureAwait(false);
	}
}
