using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// Represents an authenticator that injects client authentication into token requests.
/// </summary>
public interface ITokenClientAuthenticator : ITokenHttpRequestAuthenticator
{
    /// <summary>
    /// Adds authentication to the request body.
    /// </summary>
    void AddAuthentication(IDictionary<string, string> requestBody);
}
