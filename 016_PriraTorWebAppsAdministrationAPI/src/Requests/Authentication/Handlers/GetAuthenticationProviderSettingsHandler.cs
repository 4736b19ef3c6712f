/*
 * Answers a MediatR query for the authentication provider configuration by projecting the cached
 * authentication settings onto a new admin model. The result is built synchronously and wrapped in
 * an already completed task. The binding password is sent back as an empty string, and the OpenID
 * secret and service key are not copied at all.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Authentication.Handlers;

using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using Requests.Authentication.Handlers;
using PriraTor.WebApps.Administration.API.Models.Authentication;
using MediatR;


public class GetAuthenticationProviderSettingsHandler : IRequestHandler<GetAuthenticationProviderSettingsRequest, AdminAuthenticationProviderSettings>
{
    private readonly SettingsManager _settingsManager;

    public GetAuthenticationProviderSettingsHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public Task<AdminAuthenticationProviderSettings> Handle(GetAuthenticationProviderSettingsRequest request, CancellationToken cancellationToken)
    {
        var settings = _settingsManager.Cached.AuthenticationSettings;
        return Task.FromResult(new AdminAuthenticationProviderSettings()
        {
            Provider =  settings.Provider,
            ServerAddress = settings.ServerAddress,
            BindingUsername = settings.BindingUsername,
            //Don't send back binding password to cleint
            BindingPassword = string.Empty,
            BaseOU = settings.BaseOU,
            EnforcePasswordComplexity =  settings.EnforcePasswordComplexity,
            MinimumPasswordLength =  settings.MinimumPasswordLength,
            UseSsl = settings.UseSsl,
            OpenIdClient = settings.OpenIdClient,
            OpenIdTenant = settings.OpenIdTenant,
            OAuthProviderId = settings.OAuthProviderId,
            InheritProviderManagers = settings.InheritProviderManagers,
        });
    }
}
