/*
 * Parameterless MediatR request for the cached authority server settings, answered without the
 * stored API key.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests
{
    public class GetServerConfigurationRequest : IRequest<AuthorityServerConfiguration>
    {
        public GetServerConfigurationRequest()
        {

        }
    }
}
