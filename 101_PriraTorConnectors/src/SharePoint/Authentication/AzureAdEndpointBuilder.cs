/*
 * Builds Microsoft identity platform v2.0 URIs for one Azure AD tenant: authorise, token and admin
 * consent. The tenant goes into the path through its ToString, so the segment is the tenant name.
 * The admin consent URI carries the client id, the redirect URI and, when there are any, the
 * scopes joined by spaces, all escaped into the query string.
 */
using System.Linq;

namespace PriraTor.Connectors.SharePoint.Authentication
{
    internal class AzureAdEndpointBuilder
    {
        public AzureAdTenant Tenant { get; }

        public AzureAdEndpointBuilder(AzureAdTenant tenant)
        {
            Tenant = tenant;
        }

        public Uri GetAuthorisationEndpoint()
        {
            return new Uri($"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0/authorize");
        }

        public Uri GetTokenEndpoint()
        {
            return new Uri($"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0/token");
        }

        public Uri GetAdminConsentUrl(OAuthClient client)
        {
            var queryParameters = new Dictionary<string, string>();
            queryParameters["client_id"] = client.ClientId;
            queryParameters["redirect_uri"] = client.RedirectUri.ToString();

            // The scope parameter is left out when Scope is null or empty; for example, the scopes
            // openid and profile become scope=openid%20profile.
            if (client.Scope?.Any() ?? false)
                queryParameters["scope"] = string.Join(" ", (IEnumerable<string?>)client.Scope);

            var queryStringParts = queryParameters.Select(kvp =>
                Uri.EscapeDataString(kvp.Key) + "=" + Uri.EscapeDataString(kvp.Value));

            var uriBuilder = new UriBuilder($"https://login.microsoftonline.com/{Tenant}/v2.0/adminconsent")
            {
                Query = string.Join("&", queryStringParts)
            };

            return uriBuilder.Uri;
        }
    }
}
