/*
 * Answers a MediatR query for the permission settings by copying the recursive-permission flag
 * from the settings manager's cached authentication settings into a new admin model, so the caller
 * receives a separate object, not the cached settings instance.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Authentication.Handlers;

using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Authentication;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

public class GetAuthenticationPermissionsSettingsHandler : IRequestHandler<GetAuthenticationPermissionsSettingsRequest, AdminAuthenticationPermissionsSettings>
{
    private readonly SettingsManager _settingsManager;

    public GetAuthenticationPermissionsSettingsHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task<AdminAuthenticationPermissionsSettings> Handle(GetAuthenticationPermissionsSettingsRequest request, CancellationToken cancellationToken)
    {
        var settings = _settingsManager.Cached.AuthenticationSettings;
        // Only this one flag is exposed; the other authentication settings are left out of this
        // response.
        return new AdminAuthenticationPermissionsSettings()
        {
            IsRecursivePermissionMode = settings.IsRecursivePermissionMode
        };
    }
}
