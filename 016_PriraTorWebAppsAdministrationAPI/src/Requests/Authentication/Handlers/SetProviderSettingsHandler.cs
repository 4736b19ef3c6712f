/*
 * Applies a SetProviderSettings request to the cached authentication settings and then saves them
 * through SettingsManager. Plain fields are copied over. The binding password and the OpenID
 * secret are encrypted with IEncryptionHelper and written only when the request carries a
 * non-empty value.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Encryption;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication.Handlers;

public class SetProviderSettingsHandler : IRequestHandler<SetProviderSettings, Unit>
{
    private readonly SettingsManager _settingsManager;
    private readonly IEncryptionHelper _encryption;

    public SetProviderSettingsHandler(SettingsManager settingsManager, IEncryptionHelper encryption)
    {
        _settingsManager = settingsManager;
        _encryption = encryption;
    }

    public async Task<Unit> Handle(SetProviderSettings request, CancellationToken cancellationToken)
    {
        // Edits the object returned by Cached; the Save call at the end is what persists it.
        var settings = _settingsManager.Cached.AuthenticationSettings;
        settings.Provider = request.Settings.Provider;
        settings.ServerAddress = request.Settings.ServerAddress;
        settings.BindingUsername = request.Settings.BindingUsername;
        settings.EnforcePasswordComplexity = request.Settings.EnforcePasswordComplexity;
        settings.MinimumPasswordLength = request.Settings.MinimumPasswordLength;
        settings.UseSsl = request.Settings.UseSsl;

        // Null or empty means keep: GetAuthenticaitonSettingsHandler returns the password as
        // empty, so resubmitting those settings leaves the stored password as it is.
        if (!string.IsNullOrEmpty(request.Settings.BindingPassword))
        {
            settings.BindingPassword = _encryption.Encrypt(request.Settings.BindingPassword);
        }

        settings.BaseOU = request.Settings.BaseOU;

        settings.OpenIdClient = request.Settings.OpenIdClient;
        settings.OpenIdTenant = request.Settings.OpenIdTenant;
        settings.OAuthProviderId = request.Settings.OAuthProviderId;
        settings.InheritProviderManagers = request.Settings.InheritProviderManagers;
        // Same rule for the OpenID secret: empty keeps the stored value; a new value is encrypted.
        if (!string.IsNullOrEmpty(request.Settings.OpenIdSecret))
        {
            settings.OpenIdSecret = _encryption.Encrypt(request.Settings.OpenIdSecret);
        }
        // Saved once, after every field and secret has been set, so they are written together.
        await _settingsManager.Save(true);

        return Unit.Value;
    }
}
