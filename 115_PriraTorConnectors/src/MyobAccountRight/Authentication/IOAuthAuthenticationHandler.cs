using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.MyobAccountRight.Authentication
{
    /// <summary>
    /// The access token source of a cloud session (ApiSession): gives the current token and drops it when the API
    /// refuses it.
    /// </summary>
    internal interface IOAuthAuthenticationHandler
    {
        Task<string> GetAccessTokenAsync(CancellationToken cancellation_token = default);

        Task InvalidateAsync(CancellationToken cancellation_token = default);
    }
}
