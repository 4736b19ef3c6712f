/*
 * Parameterless MediatR request for the authority server's table list; the handler yields null
 * when the integration is disabled or no tables come back.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests
{
    public class GetAuthorityServerTablesRequest : IRequest<AuthorityServerTablesResponse>
    {
        public GetAuthorityServerTablesRequest()
        {

        }
    }
}
