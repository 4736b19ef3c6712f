/*
 * Applies an administrator's authentication provider settings to the cached settings and persists
 * them with one save at the end. Plain fields are overwritten from the request, even when the new
 * value is null or empty. The binding password, OpenID secret and service key are replaced only
 * when the request carries a non-empty value, so an empty field keeps what is stored. Both
 * passwords are encrypted through the encryption helper before storage, while the service key is
 * stored exactly as given.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Authentication.Handlers;

using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Encryption;
using Requests.Authentication.Handlers;
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Authentication;


public class SetAuthenticationProviderSettingsHandler : IRequestHandler<SetAuthenticationProviderSettingsRequest>
{
    private readonly SettingsManager _settingsManager;
    private readonly IEncryptionHelper _encryption;

    public SetAuthenticationProviderSettingsHandler(SettingsManager settingsManager, IEncryptionHelper encryption)
    {
        _settingsManager = settingsManager;
        _encryption = encryption;
    }

    public async Task Handle(SetAuthenticationProviderSettingsRequest request, CancellationToken cancellationToken)
    {
        var settings = _settingsManager.Cached.AuthenticationSettings;
        settings.Provider = request.ProviderSettings.Provider;
        settings.ServerAddress = request.ProviderSettings.ServerAddress;
        settings.BindingUsername = request.ProviderSettings.BindingUsername;
        settings.EnforcePasswordComplexity = request.ProviderSettings.EnforcePasswordComplexity;
        settings.MinimumPasswordLength = request.ProviderSettings.MinimumPasswordLength;
        settings.UseSsl = request.ProviderSettings.UseSsl;
        // Empty means keep the current password, which matches the get handler, since it returns
        // the binding password as an empty string.
        if (!string.IsNullOrEmpty(request.ProviderSettings.BindingPassword))
        {
            settings.BindingPassword = _encryption.Encrypt(request.ProviderSettings.BindingPassword);
        }
        settings.BaseOU = request.ProviderSettings.BaseOU;
        settings.OpenIdClient = request.ProviderSettings.OpenIdClient;
        settings.OpenIdTenant = request.ProviderSettings.OpenIdTenant;
        settings.OAuthProviderId = request.ProviderSettings.OAuthProviderId;
        settings.InheritProviderManagers = request.ProviderSettings.InheritProviderManagers;

        if (!string.IsNullOrEmpty(request.ProviderSettings.OpenIdSecret))
        {
            settings.OpenIdSecret = _encryption.Encrypt(request.ProviderSettings.OpenIdSecret);
        }

        if (!string.IsNullOrEmpty(request.ProviderSettings.ServiceKey))
        {
            settings.ServiceKey = request.ProviderSettings.ServiceKey;
        }

        await _settingsManager.Save(true);
    }
}
