/*
 * Handler that reports whether a group sync can run by returning GroupSyncService.CanSync
 * directly; the request carries no data and is not read.
 */
using PriraTor.WebApps.GroupSync;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Groups.Handlers;

public class GetCanSyncRequestHandler : IRequestHandler<GetCanSyncRequest, bool>
{
    private readonly GroupSyncService _groupSyncService;
    
    public GetCanSyncRequestHandler(GroupSyncService groupSyncService)
    {
        _groupSyncService = groupSyncService;
    }

    public async Task<bool> Handle(GetCanSyncRequest request, CancellationToken cancellationToken)
    {
        return _groupSyncService.CanSync;
    }
}
