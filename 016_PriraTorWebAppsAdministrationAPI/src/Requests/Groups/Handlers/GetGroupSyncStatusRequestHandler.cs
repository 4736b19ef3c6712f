/*
 * Handler that reads the current group sync status and copies its Running flag and Status text
 * into the API model. Nothing is started or changed, and the request itself is not read.
 */
using PriraTor.WebApps.GroupSync;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Groups.Handlers;

public class GetGroupSyncStatusRequestHandler : IRequestHandler<GetGroupSyncStatusRequest, PriraTor.WebApps.Administration.API.Models.Groups.GroupSyncStatusModel>
{
    private readonly GroupSyncService _groupSyncService;

    public GetGroupSyncStatusRequestHandler(GroupSyncService groupSyncService) 
    {
        _groupSyncService = groupSyncService;
    }

    public async Task<Models.Groups.GroupSyncStatusModel> Handle(GetGroupSyncStatusRequest request, CancellationToken cancellationToken)
    {
        var status = _groupSyncService.GetStatus();
        return new Models.Groups.GroupSyncStatusModel {
            Running = status.Running,
            Status = status.Status
        };
    }
}
