/*
 * Builds the Azure AD v2.0 authorise and token URIs for one tenant by putting its name in the
 * path, e.g. common gives .../common/oauth2/v2.0/token.
 */
using System;

namespace PriraTor.Connectors.SharePointOnline
{
    internal class AzureAdEndpointBuilder
    {
        public AzureAdTenant Tenant { get; }

        public AzureAdEndpointBuilder(AzureAdTenant tenant)
        {
            Tenant = tenant;
        }

        public Uri GetAuthorisationEndpoint() => new($"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0/authorize");

        public Uri GetTokenEndpoint() => new($"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0/token");
    }
}
