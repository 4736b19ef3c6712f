/*
 * MediatR request for server info; an optional configuration payload overrides the stored
 * settings, and leaving it out uses the stored settings alone.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests
{
    public class GetServerInfoRequest : IRequest<AuthorityServerInfo>
    {
        public AuthorityServerConfiguration? Payload { get; }

        public GetServerInfoRequest(AuthorityServerConfiguration? payload = null)
        {
            Payload = payload;
        }
    }
}
