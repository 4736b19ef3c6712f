/*
 * Parameterless MediatR request that asks for the current group sync configuration as a
 * GroupSyncConfigModel.
 */
using PriraTor.WebApps.Administration.API.Models.Groups.SyncConfig;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.GroupSync;

public class GetSyncConfigRequest : IRequest<GroupSyncConfigModel>
{
    public GetSyncConfigRequest()
    {
    }
}
