/*
 * Supplies a session token for API calls by logging in with a user name, password and persona,
 * then caching the returned X-Auth token. GetAccessTokenAsync logs in lazily on first use, and
 * again after InvalidateAsync marks the token stale; otherwise it returns the cached value. The
 * handler owns its own JSON HTTP client, which Dispose releases.
 */
using Microsoft.Extensions.Logging;

using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.iManageWork.RestApi.Authentication;

public class LoginAuthenticationHandler : IAuthenticationHandler, IDisposable
{
    private readonly ILogger _logger;
    private readonly JsonHttpClient _httpClient;

    private string? _sessionToken;
    private bool _invalidated;
    private bool _isDisposed;

    public required string UserName { get; init; }

    public required string Password { get; init; }

    public required AccessLevels AccessLevel { get; init; }

    public LoginAuthenticationHandler(Uri base_address, ILogger logger)
    {
        _logger = logger;
        // By standard Uri resolution, if base_address has no trailing slash, its last path segment
        // is replaced by api/v1/.
        _httpClient = new JsonHttpClient(new Uri(base_address, "api/v1/"), logger);
    }

    private async Task LoginAsync()
    {
        _logger.LogInformation("Attempting to login user '{UserName}'", UserName);

        // The persona is resolved while the request is built, so an unsupported access level
        // throws before anything is sent.
        LoginRequest request = new()
        {
            UserId = UserName,
            Password = Password,
            Persona = GetPersonaFromAccessLevel()
        };

        LoginResponse response = await _httpClient.PutAsync<LoginRequest, LoginResponse>("session/login", request).ConfigureAwait(false);

        _sessionToken = response.XAuthToken;
    }

    private string GetPersonaFromAccessLevel() => AccessLevel switch
    {
        AccessLevels.User => "user",
        AccessLevels.Admin => "admin",
        _ => throw new NotSupportedException($"Access level {AccessLevel} is not supported"),
    };

    #region IAuthenticationHandler interface members

    public bool CanBeInvalidated => true;

    public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
    {
        if (_invalidated || string.IsNullOrEmpty(_sessionToken))
        {
            await LoginAsync().ConfigureAwait(false);
            // The flag is cleared only after login succeeds; if LoginAsync throws, it stays set
            // and the next call retries the login.
            _invalidated = false;
        }

        return _sessionToken!;
    }

    public Task InvalidateAsync(CancellationToken cancellation_token)
    {
        _invalidated = true;

        return Task.CompletedTask;
    }

    #endregion

    #region IDisposable interface members

    protected virtual void Dispose(bool disposing)
    {
        // Makes repeated Dispose calls a no-op, and the client is released only on the disposing
        // path.
        if (!_isDisposed)
        {
            if (disposing)
            {
                _httpClient.Dispose();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
