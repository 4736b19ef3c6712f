/*
 * Turns connection settings into OAuth2 authentication options aimed at the Azure AD v2.0
 * endpoints for the configured tenant. Client credentials runs load a certificate from disk,
 * switch client authentication from the posted body to a certificate bearer token, and request the
 * site's .default scope. Other grant types keep the body method and request delegated scopes.
 * Authorisation code runs that use the built-in client id are then passed through
 * MapToProxyService.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Security.Cryptography.X509Certificates;
using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.Connectors.Shared.OAuthProxy;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.SharePointOnline.Authentication
{
    internal class OAuth2AuthenticationOptionsFactory
    {
        private readonly ConnectionSettings _connectionSettings;

        public OAuth2AuthenticationOptionsFactory(ConnectionSettings connection_settings) =>
            _connectionSettings = connection_settings;

        public OAuth2AuthenticationOptions Create()
        {
            var azure_ad_tenant = AzureAdTenant.FromNameOrCommon(_connectionSettings.TenantId);
            var endpoint_builder = new AzureAdEndpointBuilder(azure_ad_tenant);
            var client_authentication_method = ClientAuthenticationMethods.PostBody;
            X509Certificate2 certificate = null;
            if (_connectionSettings.OAuthOptions.GrantType == OAuth2GrantTypes.ClientCredentials)
            {
                // This check runs before loading, so a missing path fails with a clear message
                // rather than with an error from the certificate constructor.
                if (string.IsNullOrEmpty(_connectionSettings.OAuthOptions.CertificatePath))
                {
                    throw new System.ArgumentException("A valid certificate path is required when using Client Credentials flow");
                }

                // An empty password is handed to the certificate loader as null instead of as an
                // empty string. The load uses EphemeralKeySet, which keeps the private key in
                // memory and writes nothing to a key store.
                var certificate_password = _connectionSettings.OAuthOptions.CertificatePassword;
                if (string.IsNullOrEmpty(certificate_password))
                {
                    certificate_password = null;
                }

                // Read the certificate.
                certificate = new X509Certificate2(
                    _connectionSettings.OAuthOptions.CertificatePath,
                    certificate_password,
                    X509KeyStorageFlags.EphemeralKeySet
                    );

                // The certificate is only used with self-registered clients, so override the
                // authentication method.
                client_authentication_method = ClientAuthenticationMethods.CertificateBearerToken;

            }
            // The tenant converts implicitly to its string value for both parameter dictionaries.
            // prompt=select_account makes the sign-in page ask which account to use.
            var options = new OAuth2AuthenticationOptions
            {
                GrantType = _connectionSettings.OAuthOptions.GrantType,

                AuthorizationEndpointUri = endpoint_builder.GetAuthorisationEndpoint(),
                AuthorizationEndpointAdditionalParameters =
                    new Dictionary<string, string> { ["tenant"] = azure_ad_tenant, ["prompt"] = "select_account" },

                TokenEndpointUri = endpoint_builder.GetTokenEndpoint(),
                TokenEndpointAdditionalParameters = new Dictionary<string, string> { ["tenant"] = azure_ad_tenant },

                ClientAuthenticationMethod = client_authentication_method,

                ClientId = _connectionSettings.OAuthOptions.ClientId,
                ClientSecret = _connectionSettings.OAuthOptions.ClientSecret,
                Certificate = certificate,

                DesktopRedirectUri = _connectionSettings.OAuthOptions.RedirectUri,

                Scope = GetOAuthScopes()
            };

            // Both conditions must hold: with a different client id or the client credentials
            // grant, the endpoints stay as built above.
            if (_connectionSettings.OAuthOptions.GrantType == OAuth2GrantTypes.AuthorizationCode && _connectionSettings.OAuthOptions.ClientId == AzureAppRegistration.CLIENT_ID)
            {
                options.MapToProxyService();
            }

            return options;
        }

        private IList<string> GetOAuthScopes()
        {
            if (_connectionSettings.OAuthOptions.GrantType == OAuth2GrantTypes.ClientCredentials)
            {
                return AzureAppRegistration.GetApplicationScopes(_connectionSettings.SiteUrl);
            }
            else
            {
                return AzureAppRegistration.GetDelegatedScopes(_connectionSettings.SiteUrl);
            }
        }
    }
}
