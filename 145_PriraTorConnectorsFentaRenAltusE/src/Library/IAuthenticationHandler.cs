/*
 * Contract for a username, an access token fetch and token invalidation.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Library;

public interface IAuthenticationHandler
{
    string Username { get; }

    Task<string> GetAccessTokenAsync(CancellationToken cancellation_token);

    Task InvalidateAsync(CancellationToken cancellation_token);
}
