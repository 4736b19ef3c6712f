/*
 * Looks up connector tokens through a shared token manager service, always scoping each lookup to
 * the connector id fixed when the provider was built.
 */
namespace PriraTor.Core.Integrations.Connectors
{
  using PriraTor.Integrations.TokenServices;

  public class ConnectorTokenProvider
  {
    private readonly string _connectorId;
    private readonly TokenManagerService _tokenManagerService;

    public ConnectorTokenProvider(string connector_id, TokenManagerService token_manager_service)
    {
      _connectorId = connector_id;
      _tokenManagerService = token_manager_service;
    }

    /// <summary>
    /// The caller supplies only the token id; the stored connector id is added as the second key,
    /// so providers for different connectors see different tokens.
    /// </summary>
    public ITokenManager GetTokenById(string id)
    {
      return _tokenManagerService.GetToken(id, _connectorId);
    }

  }
}
