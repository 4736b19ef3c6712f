/*
 * Handler that starts a group sync in the background and immediately returns the status, or a
 * fixed not-running status when syncing is unsupported.
 */
using PriraTor.WebApps.Administration.API.Models.Groups;
using PriraTor.WebApps.GroupSync;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Groups.Handlers;

public class SyncGroupRequestHandler : IRequestHandler<SyncGroupRequest, GroupSyncStatusModel>
{
    private readonly GroupSyncService _groupSyncService;

    public SyncGroupRequestHandler(GroupSyncService groupSyncService) 
    {
        _groupSyncService = groupSyncService;
    }

    public async Task<GroupSyncStatusModel> Handle(SyncGroupRequest request, CancellationToken cancellationToken)
    {
        if (!_groupSyncService.CanSync)
        {
            return new GroupSyncStatusModel {
                Running = false,
                Status = "Authentication Service doesn't support group syncing"
            };
        }

        // The sync is not awaited, so the status read next may be taken before RunSync has marked
        // itself as running.
        _ = Task.Run(() => _groupSyncService.RunSync());
        
        var status = _groupSyncService.GetStatus();
        return new GroupSyncStatusModel {
            Running = status.Running,
            Status = status.Status
        };
    }
}
