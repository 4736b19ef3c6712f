/*
 * Returns the current general settings as the API model, read from the settings manager's cached
 * copy and converted with the shared settings profile. No storage read happens here. Because the
 * profile ignores AdminPassword and OtherAdminUsers, the result never carries them.
 */
using PriraTor.WebApps.Administration.API.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;
using AutoMapper;

namespace PriraTor.WebApps.Administration.API.Requests.Handlers
{
    public class GetGeneralSettingsHandler : IRequestHandler<GetGeneralSettingsRequest, GeneralAdminSettings>
    {
        private readonly SettingsManager _settingsManager;
        /// <summary>
        /// Each handler instance builds its own mapper from the profile instead of taking one from
        /// injection.
        /// </summary>
        private readonly IMapper _mapper =
            new MapperConfiguration(expression => expression.AddProfile<AdministratorGeneralSettingsProfile>()).CreateMapper();

        public GetGeneralSettingsHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public async Task<GeneralAdminSettings> Handle(GetGeneralSettingsRequest request, CancellationToken cancellationToken)
        {
            var settings = _settingsManager.Cached;

            // The mapped model holds only the members the profile copies; the password field stays
            // at its default.
            var settingsModel = _mapper.Map<GeneralAdminSettings>(settings.GeneralSettings);
            return settingsModel;
        }
    }
}
