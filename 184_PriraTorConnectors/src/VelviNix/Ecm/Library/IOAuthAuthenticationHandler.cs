/*
 * Supplies access tokens; ClientAuthorisationAuthenticationHandler throws from InvalidateAsync, so
 * check CanBeInvalidated first.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.VelviNix.Ecm.Library;

public interface IOAuthAuthenticationHandler
{
    Task<string> GetAccessTokenAsync(CancellationToken cancellation_token);
    bool CanBeInvalidated { get; }
    Task InvalidateAsync(CancellationToken cancellation_token);
}
