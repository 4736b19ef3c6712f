/*
 * Handler that deletes one user group by id: it removes the id from permissions on every app page,
 * and on RIA pages also from action, bulk action and queue permissions, then removes the group,
 * saves the settings and clears the indexing permission cache.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.IndexingPermissions;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Groups.Handlers;

internal class DeleteUserGroupRequestHandler : IRequestHandler<DeleteUserGroupRequest> {
    private readonly SettingsManager _settingsManager;
    private readonly IIndexingPermissionCache _indexingPermissionCache;
    
    public DeleteUserGroupRequestHandler(
        SettingsManager settingsManager, IIndexingPermissionCache indexingPermissionCache
    ) {
        _settingsManager = settingsManager;
        _indexingPermissionCache = indexingPermissionCache;
    }
    
    public async Task Handle(DeleteUserGroupRequest request, CancellationToken cancellationToken)
    {
        var group =  _settingsManager.Cached.UserGroupConfiguration.Groups
            .Where(y => y.Id == request.Id)
            .FirstOrDefault();

        // An unknown id throws KeyNotFoundException before anything is changed or saved.
        if (group == null)
        {
            throw new KeyNotFoundException("Unable to find user group with id : " + request.Id);
        }
        
        // Permission references are cleaned before the group itself is removed, so no page keeps
        // pointing at the deleted id.
        foreach (AppPage p in _settingsManager.Cached.AppPages)
        {
            p.Permissions.AllowedNorvetraGroups.RemoveAll(y => y.GroupId == request.Id.ToString());
            if (p is RIAPage)
            {
                foreach (var action in (p as RIAPage).Actions)
                {
                    action.Permissions.ActionPermissions.AllowedNorvetraGroups.RemoveAll(y => y.GroupId == request.Id.ToString());
                    action.Permissions.BulkActionPermissions.AllowedNorvetraGroups.RemoveAll(y => y.GroupId == request.Id.ToString());
                }

                foreach (var queue in (p as RIAPage).Queues)
                {
                    // Queues hold the group id in Agent, not GroupId.
                    queue.Permissions.RemoveAll(y => y.Agent == request.Id.ToString());
                }
            }
        }

        _settingsManager.Cached.UserGroupConfiguration.Groups.Remove(group);
        // Both steps run only when the group existed, since a missing id has already thrown.
        await _settingsManager.Save(true);
        await _indexingPermissionCache.ClearPermissions();
    }
}
