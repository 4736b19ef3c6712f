/*
 * Replaces the stored general settings with the values from a request and returns the saved result
 * as the API model. The request model is mapped into a fresh GeneralSettings object. Then the two
 * members the profile ignores are filled in by hand: the password is encrypted or carried over,
 * and other admin users are always carried over. The new object is swapped into the cached
 * settings and saved. It is mapped back so the reply omits the password.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Encryption;
using MediatR;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Administration.API.Requests.Handlers
{
    public class SetGeneralSettingsRequestHandler : IRequestHandler<SetGeneralSettingsRequest, GeneralAdminSettings>
    {
        private readonly SettingsManager _settingsManager;
        private readonly IEncryptionHelper _encryption;

        private readonly IMapper _mapper =
            new MapperConfiguration(expression => expression.AddProfile<AdministratorGeneralSettingsProfile>()).CreateMapper();

        public SetGeneralSettingsRequestHandler(SettingsManager settingsManager, IEncryptionHelper encryption)
        {
            _settingsManager = settingsManager;
            _encryption = encryption;
        }

        public async Task<GeneralAdminSettings> Handle(SetGeneralSettingsRequest request, CancellationToken cancellationToken)
        {
            var settings = _settingsManager.Cached;

            // AdminPassword and OtherAdminUsers come out at their defaults here because the
            // profile ignores them.
            GeneralSettings updatedSettings = _mapper.Map<GeneralSettings>(request.Settings);

            // A null, empty or whitespace password means "keep the current one", so the stored
            // value, already encrypted, is copied over. Otherwise the new text is encrypted before
            // storing.
            if (!request.Settings.AdminPassword.IsNullOrWhitespace())
                updatedSettings.AdminPassword = _encryption.Encrypt(request.Settings.AdminPassword!);
            else
                updatedSettings.AdminPassword = settings.GeneralSettings.AdminPassword;

            // Other admin users cannot be changed through this request, so the existing list is
            // kept.
            updatedSettings.OtherAdminUsers = settings.GeneralSettings.OtherAdminUsers;

            // Replaces the whole settings object, so any other member the map does not set takes
            // its default rather than the previous value.
            settings.GeneralSettings = updatedSettings;

            // Save runs only after the cached object holds the complete new settings.
            await _settingsManager.Save(true);

            // Mapping back through the profile drops AdminPassword again, so the encrypted value
            // is not returned.
            var settingsModel = _mapper.Map<GeneralAdminSettings>(settings.GeneralSettings);
            return settingsModel;
        }
    }
}
