/*
 * Adds HTTP Basic authorisation to token endpoint requests by packing the client id, repository id
 * and client secret into one credential. The factory fixes the repository id once and takes the
 * client id and secret from each set of OAuth2 options it is given.
 */
using System.Net.Http.Headers;
using System.Text;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.NetDocuments.Authentication;

internal class ClientCredentialsTokenEndpointAuthorisationAppender : ITokenEndpointAuthorisationAppender
{
  private readonly string _clientId;
  private readonly string _clientSecret;
  private readonly string _repositoryId;

  public ClientCredentialsTokenEndpointAuthorisationAppender(string client_id, string client_secret, string repository_id)
  {
    _clientId = client_id;
    _clientSecret = client_secret;
    _repositoryId = repository_id;
  }

  public void AddAuthorisation(HttpRequestMessage message)
  {
    // The repository id is joined to the client id with '|' ahead of the usual ':' separator; for
    // client id "abc", repository "R1" and secret "s" the token is "abc|R1:s".
    var token = $"{_clientId}|{_repositoryId}:{_clientSecret}";
    var base64Token = Convert.ToBase64String(Encoding.UTF8.GetBytes(token));

    // Replaces any Authorization header already set on the message.
    message.Headers.Authorization = new AuthenticationHeaderValue("Basic", base64Token);
  }
}

public class ClientCredentialsTokenEndpointAuthorisationAppenderFactory : ITokenEndpointAuthorisationAppenderFactory
{
  private readonly string _repositoryId;

  public ClientCredentialsTokenEndpointAuthorisationAppenderFactory(string repository_id)
  {
    _repositoryId = repository_id;
  }

  public ITokenEndpointAuthorisationAppender Create(OAuth2AuthenticationOptions options)
  {
    return new ClientCredentialsTokenEndpointAuthorisationAppender(options.ClientId, options.ClientSecret, _repositoryId);
  }
}
