/*
 * Parameterless MediatR request for the authority server's ID counters; its handler returns null
 * when the integration is disabled.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests
{
    public class GetAuthorityServerIDCountersRequest : IRequest<AuthorityServerCountersResponse>
    {
        public GetAuthorityServerIDCountersRequest()
        {

        }
    }
}
