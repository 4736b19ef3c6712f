// Missing from the shipped part; joined from the copy in 176 (OAuth2/ClientAuthentication).
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using Microsoft.IdentityModel.Tokens;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2.ClientAuthentication;

/// <summary>
/// Authenticates with a JWT signed by the certificate's private key instead of a shared secret.
/// </summary>
internal class PrivateKeyJwtAuthenticator : ITokenClientAuthenticator
{
    public required string ClientId { get; init; }
    public required string TokenEndpoint { get; init; }
    public required X509Certificate2 Certificate { get; init; }

    public void AddAuthentication(IDictionary<string, string> request_body)
    {
        request_body["client_id"] = ClientId;
        request_body["client_assertion_type"] = "urn:ietf:params:oauth:client-assertion-type:jwt-bearer";
        // A new assertion with a fresh jti and expiry is built on every call, so each request gets
        // its own.
        request_body["client_assertion"] = CreateClientAssertion();
    }

    public void AddAuthentication(HttpRequestMessage message)
    {
        // no headers
    }
    
    private string CreateClientAssertion()
    {
        // Signing with RS256 needs the certificate to carry an RSA private key.
        var cred = new SigningCredentials(
            new X509SecurityKey(Certificate),
            "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256"); 

        var descriptor = new SecurityTokenDescriptor
        {
            Expires = DateTime.UtcNow.AddMinutes(20),
            SigningCredentials = cred,
            Subject = CreateSubject()
        };

        var handler = new JwtSecurityTokenHandler();
        var token = handler.CreateJwtSecurityToken(descriptor);
        // The x5t header holds the base64url SHA-1 certificate hash so the server can find the
        // matching public key.
        var thumbprint = Base64UrlEncode(Certificate.GetCertHash());
        token.Header.Add("x5t", thumbprint);

        return handler.WriteToken(token);        
    }

    private ClaimsIdentity CreateSubject()
    {
        var jti = Guid.NewGuid().ToString();
        // The audience is the token endpoint, and the issuer and subject are both the client id.
        var subject = new ClaimsIdentity([
            new Claim("aud", TokenEndpoint),
            new Claim("iss", ClientId),
            new Claim("sub", ClientId),
            new Claim("jti", jti)
        ]);
        
        return subject;
    }

    /// <summary>
    /// Converts to base64url without padding, e.g. "ab+/==" becomes "ab-_".
    /// </summary>
    private static string Base64UrlEncode(byte[] bytes)
    {
        return Convert.ToBase64String(bytes)
            .TrimEnd('=')
            .Replace('+', '-')
            .Replace('/', '_');
    }
}
