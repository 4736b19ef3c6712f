/*
 * Builds the authorisation-code parameters for Azure AD sign-in against the configured tenant, or
 * "common" when no tenant ID is set. The authorise and token endpoints are both derived from that
 * tenant, and the tenant is also sent as an extra parameter on each request. Scopes come from the
 * site URL's host. When the inbuilt client ID is used with the authorisation-code grant, the
 * finished parameters are rewritten in place to go through the OAuth proxy.
 */
using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.WebApps.Connectors.OAuthProxy;
using PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2;
using System.Collections.Generic;

namespace PriraTor.Connectors.SharePointOnline.Authentication
{
    /// <summary>
    /// Creates OAuth2AuthenticationOptions for the Authorization Code flow
    /// </summary>
    internal class AuthorizationCodeAuthenticationOptionsFactory
    {
        private readonly ConnectionSettings _connectionSettings;

        public AuthorizationCodeAuthenticationOptionsFactory(ConnectionSettings connectionSettings)
        {
            _connectionSettings = connectionSettings;
        }

        public OAuth2AuthorisationParameters Create()
        {
            var tenant = AzureAdTenant.FromNameOrCommon(_connectionSettings.TenantId);
            var endpoints = new AzureAdEndpointBuilder(tenant);

            var scopes = AzureAppRegistration.GetDelegatedScopes(_connectionSettings.SiteUrl);

            // prompt=select_account makes Azure AD show the account picker even when a user is
            // already signed in, and the client ID and secret are sent in a header.
            var options = new OAuth2AuthorisationParameters
            {
                GrantType = WebApps.Connectors.Sdk.Authorisation.OAuth2.OAuth2GrantTypes.AuthorizationCode,
                AuthorizationEndpointUri = endpoints.GetAuthorisationEndpoint(),
                AuthorizationEndpointAdditionalParameters = new Dictionary<string, string>
                {
                    ["tenant"] = tenant,
                    ["prompt"] = "select_account"
                },
                TokenEndpointUri = endpoints.GetTokenEndpoint(),
                TokenEndpointAdditionalParameters = new Dictionary<string, string>
                {
                    ["tenant"] = tenant
                },
                ClientAuthenticationMethod = WebApps.Connectors.Sdk.Authorisation.OAuth2.ClientAuthenticationMethods.Header,
                ClientId = _connectionSettings.OAuthOptions.ClientId,
                ClientSecret = _connectionSettings.OAuthOptions.ClientSecret,
                RedirectUri = _connectionSettings.OAuthOptions.RedirectUri,
                Scope = scopes
            };

            //Check for Inbuilt Client ID to automatically route auth through OAuth Proxy service
            if (_connectionSettings.OAuthOptions.GrantType == WebApps.Connectors.Authentication.OAuth2.OAuth2GrantTypes.AuthorizationCode
                && _connectionSettings.OAuthOptions.ClientId == AzureAppRegistration.ClientId)
                options.MapToProxyService();

            // The proxy rewrite mutates this same object, so its return value did not need to be
            // kept.
            return options;
        }
    }
}
