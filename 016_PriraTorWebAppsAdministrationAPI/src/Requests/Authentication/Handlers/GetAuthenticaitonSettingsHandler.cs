/*
 * Answers GetAuthenticationSettings by copying the cached authentication settings from
 * SettingsManager into a new AdminAuthenticationSettings. Secrets stay out of the result:
 * BindingPassword is sent as an empty string, and OpenIdSecret and ServiceKey are left unset.
 */
using PriraTor.WebApps.Administration.API.Models.Authentication;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication.Handlers;

public class GetAuthenticaitonSettingsHandler : IRequestHandler<GetAuthenticationSettings, AdminAuthenticationSettings>
{
    private readonly SettingsManager _settingsManager;

    public GetAuthenticaitonSettingsHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public Task<AdminAuthenticationSettings> Handle(GetAuthenticationSettings request, CancellationToken cancellationToken)
    {
        var settings = _settingsManager.Cached.AuthenticationSettings;

        // The empty password pairs with SetProviderSettingsHandler, which keeps the stored
        // password when it receives an empty one, so a client can send this object back unchanged.
        return Task.FromResult(new AdminAuthenticationSettings
        {
            Provider = settings.Provider,
            ServerAddress = settings.ServerAddress,
            BindingUsername = settings.BindingUsername,
            BindingPassword = string.Empty,
            BaseOU = settings.BaseOU,
            EnforcePasswordComplexity = settings.EnforcePasswordComplexity,
            MinimumPasswordLength = settings.MinimumPasswordLength,
            UseSsl = settings.UseSsl,
            OpenIdClient = settings.OpenIdClient,
            OpenIdTenant = settings.OpenIdTenant,
            OAuthProviderId = settings.OAuthProviderId,
            InheritProviderManagers = settings.InheritProviderManagers
            
        });
    }
}
