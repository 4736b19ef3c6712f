/*
 * Answers the general settings request by mapping the settings manager's cached general settings
 * onto the admin model, using a mapper built from the settings profile.
 */
using AutoMapper;

using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.API.Models;

using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.General.Handlers
{
    public class GetGeneralSettingsHandler : IRequestHandler<GetGeneralSettingsRequest, GeneralAdminSettings>
    {
        private readonly SettingsManager _settingsManager;

        public GetGeneralSettingsHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        /// <summary>
        /// A fresh mapper configuration is built for each handler instance from the profile rather
        /// than injected.
        /// </summary>
        private readonly IMapper _mapper = (new MapperConfiguration(expression => expression.AddProfile<AdministratorGeneralSettingsProfile>())).CreateMapper();

        public async Task<GeneralAdminSettings> Handle(GetGeneralSettingsRequest request, CancellationToken cancellationToken)
        {
            var settings = _settingsManager.Cached;
            // The profile ignores AdminPassword and OtherAdminUsers, so the returned model does
            // not carry them.
            return _mapper.Map<GeneralAdminSettings>(settings.GeneralSettings);
        }
    }
}
