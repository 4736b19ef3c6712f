using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.WebApps.Connectors.Authentication.OAuth2;
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.SharePointOnline.Authentication
{
    /// <summary>
    /// Creates OAuth2AuthenticationOptions for the Client Credentials flow
    /// </summary>
    internal class ClientCredentialsAuthenticationOptionsFactory
    {
        private readonly ConnectionSettings _connectionSettings;

        public ClientCredentialsAuthenticationOptionsFactory(ConnectionSettings connectionSettings)
        {
            _connectionSettings = connectionSettings;
        }

        public OAuth2AuthenticationOptions Create()
        {
            var tenant = AzureAdTenant.FromNameOrCommon(_connectionSettings.TenantId);
            var endpoints = new AzureAdEndpointBuilder(tenant);

            // Throws before any options are built, because the CertificateOAuth client
            // authentication chosen below requires the certificate.
            if (_connectionSettings.OAuthOptions.Certificate == null)
                throw new ArgumentException("A valid certificate is required when using Client Credentials flow");

            // No authorisation endpoint or redirect URI is set, since this grant involves no user
            // sign-in.
            var implementation = new OAuth2AuthenticationOptions
            {
                GrantType = WebApps.Connectors.Authentication.OAuth2.OAuth2GrantTypes.ClientCredentials,
                TokenEndpointUri = endpoints.GetTokenEndpoint(),
                TokenEndpointAdditionalParameters = new Dictionary<string, string> { { "tenant", tenant } },
                ClientAuthenticationMethod = WebApps.Connectors.Authentication.OAuth2.ClientAuthenticationMethods.CertificateOAuth,
                ClientId = _connectionSettings.OAuthOptions.ClientId,
                ClientSecret = _connectionSettings.OAuthOptions.ClientSecret,
                Certificate = _connectionSettings.OAuthOptions.Certificate,
                Scope = AzureAppRegistration.GetApplicationScopes(_connectionSettings.SiteUrl)
            };

            return implementation;
        }
    }
}
