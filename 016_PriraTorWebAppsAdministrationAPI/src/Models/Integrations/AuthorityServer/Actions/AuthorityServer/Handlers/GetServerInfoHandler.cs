/*
 * MediatR handler that asks the authority server for its identity and version details and maps
 * them into an API model. Values in the optional request payload take precedence over the cached
 * settings, so a payload can describe a server other than the stored one. A disabled integration
 * or a null reply yields null.
 */
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Integrations.AuthorityServer;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Actions.AuthorityServer.Handlers
{
    public class GetServerInfoHandler : IRequestHandler<GetServerInfoRequest,
        AuthorityServerInfo>
    {
        private SettingsManager _settings;
        private IAuthorityServerService _authorityServerService;
        private static readonly IMapper Mapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile<AuthorityServerProfile>();
        }).CreateMapper();

        public GetServerInfoHandler(SettingsManager settings, IAuthorityServerService authorityServerService)
        {
            _settings = settings;
            _authorityServerService = authorityServerService;
        }

        public async Task<AuthorityServerInfo> Handle(GetServerInfoRequest request,  CancellationToken cancellationToken)
        {
            // Enabled is a non-nullable bool, so a present payload always decides; only a missing
            // payload falls back to the stored flag.
            var enabled = request.Payload?.Enabled ?? _settings.Cached.AuthorityServerSettings.Enabled;

            if (!enabled)
                return null;
            
            // A null payload key falls back to the stored key, which matters because the
            // configuration read never returns ApiKey.
            var apiKey = request.Payload?.ApiKey ?? _settings.Cached.AuthorityServerSettings.ApiKey;
            
            // With no payload Url, empty strings go to the service for url and client id along
            // with the resolved key; otherwise the payload's url and client id are used.
            var serverInfo = 
                string.IsNullOrEmpty(request.Payload?.Url) ? 
                await _authorityServerService.GetServerInfo("", "", apiKey) : 
                await  _authorityServerService.GetServerInfo(request.Payload?.Url, request.Payload?.ClientID, apiKey);
            
            var result = new AuthorityServerInfo();
            
            // A null reply gives null, the same result as a disabled integration.
            if (serverInfo == null) return null;
            
            Mapper.Map(serverInfo,result);

            return result;
        }
    }
}
