/*
 * Holds the server base URL, a user to impersonate (empty skips impersonation) and the
 * authentication options that TrimClientFactory.Create switches on.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Authentication;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Library;

/// <summary>
///     Options for creating TrimClient instances.
/// </summary>
internal sealed class TrimClientOptions
{
    public required string BaseUrl { get; init; }
    public required string ImpersonateUser { get; init; }
    public required IAuthenticationOptions AuthenticationOptions { get; init; }
}
