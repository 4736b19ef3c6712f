/*
 * Handles a MediatR command that changes recursive permission mode. It writes the flag into the
 * cached authentication settings, saves them, and then clears the indexing permission cache. The
 * awaits run in that order, so the cache is cleared only after the save completes, and an
 * exception from the save stops the clear from running.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Authentication.Handlers;

using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using Requests.Authentication.Handlers;
using PriraTor.WebApps.IndexingPermissions;
using MediatR;


public class SetAuthenticationPermissionsSettingsHandler : IRequestHandler<SetAuthenticationPermissionsSettingsRequest>
{
    private readonly SettingsManager _settingsManager;
    private readonly IIndexingPermissionCache _indexingPermissionCache;

    public SetAuthenticationPermissionsSettingsHandler(
        SettingsManager settingsManager,
        IIndexingPermissionCache indexingPermissionCache)
    {
        _settingsManager = settingsManager;
        _indexingPermissionCache = indexingPermissionCache;
    }

    public async Task Handle(SetAuthenticationPermissionsSettingsRequest request, CancellationToken cancellationToken)
    {
        _settingsManager.Cached.AuthenticationSettings.IsRecursivePermissionMode = request.PermissionsSettings.IsRecursivePermissionMode;
        await _settingsManager.Save(true);
        await _indexingPermissionCache.ClearPermissions();
    }
}
