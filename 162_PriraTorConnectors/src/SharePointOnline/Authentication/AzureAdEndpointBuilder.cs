/*
 * Builds Microsoft identity platform v2.0 URLs for one tenant, whose ToString supplies the path
 * segment, such as common or a specific directory name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.SharePointOnline.Client;

namespace PriraTor.Connectors.SharePointOnline.Authentication
{
    internal class AzureAdEndpointBuilder
    {
        public AzureAdTenant Tenant { get; }

        public AzureAdEndpointBuilder(AzureAdTenant tenant) => Tenant = tenant;

        public Uri GetAuthorisationEndpoint() => new Uri($"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0/authorize");
        public Uri GetTokenEndpoint() => new Uri($"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0/token");

        public Uri GetAdminConsentUrl(OAuthClient client)
        {
            var query_parameters = new Dictionary<string, string>
            {
                ["client_id"] = client.ClientId,
                ["redirect_uri"] = client.RedirectUri.ToString()
            };
            // Scope is added only when the list is non-null and non-empty, and its values are
            // space-joined, so ["openid","profile"] becomes "openid profile".
            if (client.Scope?.Any() == true)
            {
                query_parameters["scope"] = string.Join(" ", client.Scope);
            }

            var query = query_parameters.Select(kvp => Uri.EscapeDataString(kvp.Key) + "=" + Uri.EscapeDataString(kvp.Value));

            return new UriBuilder($"https://login.microsoftonline.com/{Tenant}/v2.0/adminconsent") { Query = string.Join("&", query) }.Uri;
        }
    }
}
