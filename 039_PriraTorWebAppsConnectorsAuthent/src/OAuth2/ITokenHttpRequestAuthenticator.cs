using System.Net.Http;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// Represents an authenticator that used to inject authentication into a token request
/// </summary>
public interface ITokenHttpRequestAuthenticator
{
    /// <summary>
    /// Adds authentication to the request header.
    /// </summary>
    void AddAuthentication(HttpRequestMessage message);
}
