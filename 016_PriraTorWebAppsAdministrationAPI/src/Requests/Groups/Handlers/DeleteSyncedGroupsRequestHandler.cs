/*
 * Handler that deletes every user group whose Key is non-empty, first stripping each one's id from
 * all page, action, bulk action and queue permissions, then saves the settings and clears the
 * indexing permission cache.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.IndexingPermissions;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Groups.Handlers;

public class DeleteSyncedGroupsRequestHandler : IRequestHandler<DeleteSyncedGroupsRequest>
{
    private readonly SettingsManager _settingsManager;
    private readonly IIndexingPermissionCache _indexingPermissionCache;

    public DeleteSyncedGroupsRequestHandler(SettingsManager settingsManager, IIndexingPermissionCache indexingPermissionCache)
    {
        _settingsManager = settingsManager;
        _indexingPermissionCache = indexingPermissionCache;
    }
    
    public async Task Handle(DeleteSyncedGroupsRequest request, CancellationToken cancellationToken)
    {
        // ToList takes a snapshot, so groups can be removed from the list inside the loop without
        // breaking enumeration.
        foreach(var groupToRemove in _settingsManager.Cached.UserGroupConfiguration.Groups
            .Where(g => !string.IsNullOrEmpty(g.Key)).ToList())
        {
            foreach (AppPage p in _settingsManager.Cached.AppPages)
            {
                // Group references are stored as id strings, so the Guid is turned into a string
                // for each comparison.
                p.Permissions.AllowedNorvetraGroups.RemoveAll(y => y.GroupId == groupToRemove.Id.ToString());
                if (p is RIAPage)
                {
                    foreach (var action in (p as RIAPage).Actions)
                    {
                        action.Permissions.ActionPermissions.AllowedNorvetraGroups.RemoveAll(y => y.GroupId == groupToRemove.Id.ToString());
                        action.Permissions.BulkActionPermissions.AllowedNorvetraGroups.RemoveAll(y => y.GroupId == groupToRemove.Id.ToString());
                    }

                    foreach (var queue in (p as RIAPage).Queues)
                    {
                        // Queue permissions match the group id against Agent rather than GroupId.
                        queue.Permissions.RemoveAll(y => y.Agent == groupToRemove.Id.ToString());
                    }
                }
            }

            _settingsManager.Cached.UserGroupConfiguration.Groups.Remove(groupToRemove);
        }
        // Saving and clearing run once after all removals; when no group has a Key, both still run
        // with nothing changed.
        await _settingsManager.Save(true);
        await _indexingPermissionCache.ClearPermissions();
    }
}
