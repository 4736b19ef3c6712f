using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Integrations.PriraTor;

/// <summary>
/// Implementations add credentials to an outgoing request and may be called again with the rejected
/// response to decide on a retry.
/// </summary>
public interface IAuthenticationHandler
{
    /// <summary>
    /// Setup the request message with the correct auth header
    /// </summary>
    /// <param name="request">Message on its way out</param>
    /// <param name="previousResponse">If given, the previous response may contain additional metadata for authentication requests</param>
    /// <returns>True if successful</returns>
    public Task<bool> Authenticate(HttpRequestMessage request, CancellationToken cancellationToken = default,
        HttpResponseMessage? previousResponse = null);
}
