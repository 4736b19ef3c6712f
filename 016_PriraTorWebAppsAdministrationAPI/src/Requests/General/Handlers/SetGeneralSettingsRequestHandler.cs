/*
 * Saves new general admin settings. It maps the request onto a new settings object, encrypts a
 * supplied admin password or keeps the stored one, and copies over the other admin users. It then
 * puts the object into the cached settings, persists them, and returns the stored values mapped
 * back to the response model.
 */
using AutoMapper;
using MediatR;
using PriraTor.WebApps.Administration.API.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Administration.API.Requests.General.Handlers
{
    public class SetGeneralSettingsRequestHandler : IRequestHandler<SetGeneralSettingsRequest, GeneralAdminSettings>
    {
        private readonly SettingsManager _settingsManager;
        private readonly IEncryptionHelper _encryption;

        /// <summary>
        /// Created per handler instance from the single profile, which has to cover both directions
        /// used in Handle: request to stored settings and stored settings to response.
        /// </summary>
        private readonly IMapper _mapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile<AdministratorGeneralSettingsProfile>();
        }).CreateMapper();

        public SetGeneralSettingsRequestHandler(SettingsManager settingsManager, IEncryptionHelper encryption)
        {
            _settingsManager = settingsManager;
            _encryption = encryption;
        }


        public async Task<GeneralAdminSettings> Handle(SetGeneralSettingsRequest request, CancellationToken cancellationToken)
        {
            var currentSettings = _settingsManager.Cached;
            var generalSettings = _mapper.Map<PriraTor.WebApps.Administration.Infrastructure.Models.GeneralSettings>(request.Settings);

            // A null, empty or whitespace password keeps the current stored value, which is
            // already encrypted and is copied unchanged; any other value is encrypted before it is
            // stored.
            if (!request.Settings.AdminPassword.IsNullOrWhitespace())
            {
                generalSettings.AdminPassword = _encryption.Encrypt(request.Settings.AdminPassword);
            }
            else
            {
                generalSettings.AdminPassword = currentSettings.GeneralSettings.AdminPassword;
            }

            // The mapping ignores the other admin users, so they are carried over from the current settings.
            generalSettings.OtherAdminUsers = currentSettings.GeneralSettings.OtherAdminUsers;

            // The mapped object replaces the cached general settings wholesale, so any other field the
            // mapping leaves unset is lost on save.
            currentSettings.GeneralSettings = generalSettings;

            await _settingsManager.Save(true);

            // The response is mapped from the object that was just saved, so it reflects what was
            // stored rather than what was sent.
            return _mapper.Map<GeneralAdminSettings>(currentSettings.GeneralSettings);
        }
    }
}
