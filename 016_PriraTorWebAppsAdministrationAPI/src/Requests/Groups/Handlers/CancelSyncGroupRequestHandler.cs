/*
 * Handler that stops the group sync if one is running and reports the sync status afterwards.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.GroupSync;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Groups.Handlers;

public class CancelSyncGroupRequestHandler : IRequestHandler<CancelSyncGroupRequest, Models.Groups.GroupSyncStatusModel>
{
    private readonly GroupSyncService _groupSyncService;

    public CancelSyncGroupRequestHandler(GroupSyncService groupSyncService) 
    {
        _groupSyncService = groupSyncService;
    }

    public async Task<Models.Groups.GroupSyncStatusModel> Handle(CancelSyncGroupRequest request, CancellationToken cancellationToken)
    {
        if (_groupSyncService.GetStatus().Running)
        {
            await _groupSyncService.CancelSync();
        }

        // Status is read again after cancelling, so the reply shows the state after CancelSync
        // rather than before; when no sync was running it is simply the current status.
        var status = _groupSyncService.GetStatus();
        return new Models.Groups.GroupSyncStatusModel
        {
            Running = status.Running,
            Status = status.Status
        };
    }
}
