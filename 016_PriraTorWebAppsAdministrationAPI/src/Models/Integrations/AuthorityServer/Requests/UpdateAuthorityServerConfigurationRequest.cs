/*
 * MediatR request carrying a full configuration that replaces the stored authority server
 * settings; a null ApiKey in it keeps the stored key.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests
{
    public class UpdateAuthorityServerConfigurationRequest : IRequest
    {
        public AuthorityServerConfiguration Payload { get; }

        public UpdateAuthorityServerConfigurationRequest(AuthorityServerConfiguration payload)
        {
            Payload = payload;
        }
    }
}
