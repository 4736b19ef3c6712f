using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using AuthorityServerSettings = PriraTor.WebApps.Administration.Infrastructure.Models.AuthorityServerSettings;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Actions.AuthorityServer.Handlers
{
    /// <summary>
    /// Saves new connection settings over the cached ones.
    /// </summary>
    public class UpdateServerConfigurationHandler : IRequestHandler<UpdateAuthorityServerConfigurationRequest>
    {
        private readonly SettingsManager _settingsManager;
        private static readonly IMapper Mapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile<AuthorityServerProfile>();
        }).CreateMapper();
        public UpdateServerConfigurationHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        /// <summary>
        /// The whole settings object is replaced, so any field missing from the payload is stored
        /// as its default, except the ApiKey: the read never returns it, so a payload without one
        /// keeps the stored key.
        /// </summary>
        public async Task Handle(UpdateAuthorityServerConfigurationRequest request,
            CancellationToken cancellationToken)
        {
            var matSettings =Mapper.Map<AuthorityServerSettings>(request.Payload);
            matSettings.ApiKey ??= _settingsManager.Cached.AuthorityServerSettings.ApiKey;
            // The cache is updated before saving, so later reads see the new values even if the
            // save fails.
            _settingsManager.Cached.AuthorityServerSettings = matSettings;
            await _settingsManager.Save(true);
        }
    }
}
