// Missing from the shipped part; joined from the copy in 176 (OAuth2/ClientAuthentication).
namespace PriraTor.WebApps.Connectors.Authentication.OAuth2.ClientAuthentication;

/// <summary>
/// Sends the credentials as form fields in the request body and adds no header.
/// </summary>
internal class PostCredentialsAuthenticator : ITokenClientAuthenticator
{
    public required string ClientId { get; init; }
    public required string ClientSecret { get; init; }

    public void AddAuthentication(IDictionary<string, string> request_body)
    {
        // Overwrites any client_id or client_secret already present in the body.
        request_body["client_id"] = ClientId;
        request_body["client_secret"] = ClientSecret;
    }

    public void AddAuthentication(HttpRequestMessage message)
    {
        // no headers
    }
}
