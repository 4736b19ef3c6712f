// Missing from the shipped part; joined from the copy in 176 (OAuth2/ClientAuthentication).
using System.Net.Http.Headers;
using System.Text;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2.ClientAuthentication;

/// <summary>
/// Sends the client credentials only as an HTTP Basic header; the request body is left untouched.
/// </summary>
internal class BasicAuthenticator : ITokenClientAuthenticator
{
    public required string ClientId { get; init; }
    public required string ClientSecret { get; init; }

    public void AddAuthentication(IDictionary<string, string> request_body)
    {
        
    }

    public void AddAuthentication(HttpRequestMessage message)
    {
        // Joined with a colon before encoding, e.g. "app:pw" becomes "YXBwOnB3".
        var authenticationString = $"{ClientId}:{ClientSecret}";
        var base64EncodedAuthenticationString =
                Convert.ToBase64String(Encoding.UTF8.GetBytes(authenticationString));
        // Replaces any Authorization header already set on the message.
        message.Headers.Authorization = new AuthenticationHeaderValue("Basic", base64EncodedAuthenticationString);
    }
}
