using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Http.Resilience;
using PriraTor.AuthorityServer.LineItems;

namespace PriraTor.Core.AuthorityServer;

/// <summary>
/// Preset client factory options that differ only in how many times a failed request is retried.
/// </summary>
public static class AuthorityServerClientFactoryOptionsDefaults
{
    /// <summary>
    /// Creates AuthorityServerClientFactoryOptions suitable for the PriraTor desktop application.
    /// </summary>
    /// <returns>An <see cref="AuthorityServerClientFactoryOptions"/> instance with desktop-appropriate resilience settings.</returns>
    public static AuthorityServerClientFactoryOptions ForDesktop()
    {
        return new AuthorityServerClientFactoryOptions
        {
            // Don't wait forever for end-users
            RetryStrategy = new WaitAndRetryStrategy(maxRetryAttempts: 2)
        };
    }

    /// <summary>
    /// Creates AuthorityServerClientFactoryOptions suitable for server environments.
    /// </summary>
    /// <returns>An <see cref="AuthorityServerClientFactoryOptions"/> instance with server-appropriate resilience settings.</returns>
    public static AuthorityServerClientFactoryOptions ForServer()
    {
        // Server processes have no user waiting, so they retry many more times before failing.
        return new AuthorityServerClientFactoryOptions
        {
            // Higher retries
            RetryStrategy = new WaitAndRetryStrategy(maxRetryAttempts: 10)
        };
    }
}
