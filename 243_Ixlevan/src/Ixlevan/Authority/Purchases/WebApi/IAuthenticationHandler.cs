/*
 * Declares how a caller gets an access token string and, when CanBeInvalidated is true,
 * invalidates it; both calls accept a cancellation token.
 */
namespace Ixlevan.Authority.Purchases.WebApi
{
    public interface IAuthenticationHandler
    {
        System.Threading.Tasks.Task<string> GetAccessTokenAsync(System.Threading.CancellationToken cancellation_token);
        bool CanBeInvalidated { get; }
        System.Threading.Tasks.Task InvalidateAsync(System.Threading.CancellationToken cancellation_token);
    }
}
