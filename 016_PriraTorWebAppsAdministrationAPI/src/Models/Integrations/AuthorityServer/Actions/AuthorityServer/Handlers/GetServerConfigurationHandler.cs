/*
 * MediatR handler that returns the cached authority server settings as an API configuration model.
 * It copies the settings into a new configuration object through a mapper built from the shared
 * profile. That profile ignores ApiKey, so the stored key is not copied and ApiKey stays null. The
 * method awaits nothing and completes synchronously.
 */
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests;
using PriraTor.WebApps.Administration.Infrastructure;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Actions.AuthorityServer.Handlers
{
    public class GetServerConfigurationHandler : IRequestHandler<GetServerConfigurationRequest,
        AuthorityServerConfiguration>
    {
        private readonly SettingsManager _settingsManager;
        private static readonly IMapper Mapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile<AuthorityServerProfile>();
        }).CreateMapper();
        
        public GetServerConfigurationHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public async Task<AuthorityServerConfiguration> Handle(GetServerConfigurationRequest request,
            CancellationToken cancellationToken)
        {
            var configuration = new AuthorityServerConfiguration();
            // Runs whatever the Enabled flag holds, so disabled settings are still returned.
            Mapper.Map(_settingsManager.Cached.AuthorityServerSettings, configuration);
            return configuration;
        }
    }
}
