using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// Represents a client for a specific OAuth2 token endpoint.
/// </summary>
public interface IOAuth2TokenEndpointClient
{
    /// <summary>
    /// Gets a token from the specified endpoint using the specified credentials.
    /// </summary>
    Task<TokenEndpointResponse> FetchTokenAsync(Dictionary<string, string> requestBody);
}
