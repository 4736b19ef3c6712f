/*
 * Builds a sign-in manager for one integration connection. The token service provides the token
 * store for the given connection and integration ids. That store is wrapped in a new
 * OAuth2TokenManager and paired with a fresh authorisation flow for the options. The returned
 * manager owns that token manager and disposes it.
 */
using PriraTor.Integrations.TokenServices;
using Microsoft.Extensions.Logging;

namespace PriraTor.Integrations.Authentication.OAuth2;

public class OAuth2SignInManagerFactory
{
    private readonly ILogger _logger;
    private readonly OAuth2AuthorisationFlowFactory _authorisationFlowFactory;
    private readonly TokenManagerServiceFactory _tokenManagerServiceFactory;

    public OAuth2SignInManagerFactory(
        ILogger logger,
        OAuth2AuthorisationFlowFactory authorisation_flow_factory,
        TokenManagerServiceFactory token_manager_service_factory)
    {
        _logger = logger;
        _authorisationFlowFactory = authorisation_flow_factory;
        _tokenManagerServiceFactory = token_manager_service_factory;
    }

    public OAuth2SignInManager Create(string integration_id, string connection_id, OAuth2AuthenticationOptions options)
    {
        var token_manager = _tokenManagerServiceFactory.Create().GetToken(connection_id, integration_id);

        var manager = new OAuth2TokenManager(_logger, token_manager);
        var authentication_handler = _authorisationFlowFactory.Create(options);
        return new OAuth2SignInManager(_logger, authentication_handler, manager);
    }
}
