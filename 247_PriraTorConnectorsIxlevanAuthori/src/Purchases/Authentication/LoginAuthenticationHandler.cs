using System;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using Microsoft.Extensions.Logging;
using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;

/// <summary>
/// Provides access tokens for the Web API using the Login (username/password) authentication scheme.
/// </summary>
public class LoginAuthenticationHandler : IAuthenticationHandler
{
	private protected readonly ILogger _logger;
	private protected readonly LoginAuthenticationOptions _options;
	private protected readonly LoginClient _client;
	private readonly LoginSessionData _sessionData;

	/// <summary>
	/// Initialises a new instance of the <see cref="LoginAuthenticationHandler"/> class.
	/// </summary>
	/// <param name="logger">The logging service.</param>
	/// <param name="options">The login authentication options.</param>
	/// <param name="client">The API client.</param>
	/// <param name="session_data">The login session data service.</param>
	public LoginAuthenticationHandler(ILogger logger, LoginAuthenticationOptions options, LoginClient client, LoginSessionData session_data)
    {
        _logger = logger;
        _options = options;
        _client = client;
        _sessionData = session_data;
	}

	/// <summary>
	/// Gets or sets the token associated with the handler.
	/// </summary>
	public AuthorisationToken Token
	{
		// The token lives in LoginSessionData rather than this handler, so every handler given the
		// same session data shares one login.
		get { return _sessionData.Token; }
		set { _sessionData.Token = value; }
	}

	/// <summary>
	/// Gets a value indicating whether the token can be mutate by this class.
	/// </summary>
	public bool CanBeInvalidated => true;

	/// <summary>
	/// Returns the cached token if still valid, otherwise logs in again and caches the new token in
	/// the shared session data.
	/// </summary>
	public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
	{
		try
		{
			// An expired token is cleared first so the null check below triggers a fresh login in
			// the same call.
			if (Token != null && Token.HasExpired)
			{
				_logger.LogInformation($"Access token expired at {Token.ExpiryDate}");
				Token = null;
			}

			if (Token == null)
			{
				await LoginAsync(cancellation_token).ConfigureAwait(false);
			}

			return Token.AccessToken;
		}
		catch (OperationCanceledException)
		{
			// Cancellation is rethrown without the warning log, so cancelled requests are not
			// reported as login problems.
			throw;
		}
		catch (Exception ex)
		{
			_logger.LogWarning(ex, ex.ToString());
			throw;
		}
	}

	/// <summary>
	/// Clears the cached token so the next GetAccessTokenAsync logs in again; calling it with no
	/// token does nothing.
	/// </summary>
	public Task InvalidateAsync(CancellationToken cancellation_token)
	{
		if (Token != null)
		{
			_logger.LogInformation("Invalidating login session");
			Token = null;
		}

		return Task.CompletedTask;
	}

	/// <summary>
	/// Performs the login.
	/// </summary>
	/// <param name="cancellation_token">The cancellation token.</param>
	/// <returns>The asynchronous task.</returns>
	protected virtual async Task LoginAsync(CancellationToken cancellation_token)
	{
		var request = new LoginRequest
		{
			UserName = _options.Username,
			Password = _options.Password
		};

		_logger.LogInformation($"Attempting to login to server {_client.BaseAddress} as {_options.Username}");
		var response = await _client.LoginAsync(request, cancellation_token).ConfigureAwait(false);
		if (response.Status == ApiResponseStatus.Success)
		{
			// The expiry is converted from UTC to local time, so HasExpired and the logged
			// ExpiryDate both use the local clock.
			Token = new AuthorisationToken
			{
				AccessToken = response.Result.AccessToken,
				TokenType = response.Result.TokenType,
				ExpiresIn = response.Result.ExpiresIn,
				ExpiryDate = response.Result.ExpiryDateUtc?.ToLocalTime()
			};
			_logger.LogInformation($"Login successful. Token expires at {Token.ExpiryDate}");
		}
		else
		{
			_logger.LogWarning($"Login failed - {string.Join(Environment.NewLine, response.Errors)}.");
			// A failed login throws instead of leaving Token null, so GetAccessTokenAsync never
			// returns a token from a failed attempt.
			throw new Exception("Login failed.");
		}
	}
}
