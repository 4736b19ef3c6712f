/*
 * Contract for fetching a token string asynchronously, with CanBeInvalidated and InvalidateAsync
 * declaring optional invalidation; each async call takes a cancellation token.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Leap.ApiClients
{
    public interface IAuthenticationHandler
    {
        Task<string> GetTokenAsync(CancellationToken cancellation_token);
        bool CanBeInvalidated { get; }
        Task InvalidateAsync(CancellationToken cancellation_token);
    }
}
