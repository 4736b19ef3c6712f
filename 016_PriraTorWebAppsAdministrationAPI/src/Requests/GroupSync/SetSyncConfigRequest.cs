/*
 * MediatR request with no response that carries a GroupSyncModel to be stored as the group sync
 * configuration.
 */
using PriraTor.WebApps.Administration.API.Models.Groups.SyncConfig;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.GroupSync;

public class SetSyncConfigRequest : IRequest
{
    public SetSyncConfigRequest(GroupSyncModel config)
    {
        Config = config;
    }

    public GroupSyncModel Config { get; set; }
}
