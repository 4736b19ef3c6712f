// Written for the build: the user group and group sync requests that AdministrationGroupsController
// sends and the handlers in Handlers/ take; not shipped. Shapes follow the controller's calls and the
// handlers' reads.
using System;
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Groups;

namespace PriraTor.WebApps.Administration.API.Requests.Groups
{
    /// <summary>Page (1-based) of PageSize enabled groups whose name or description holds Filter.</summary>
    public class GetUserGroupsRequest : IRequest<GetUserGroupsResponse>
    {
        public GetUserGroupsRequest(int pageSize, int page, string filter)
        {
            PageSize = pageSize;
            Page = page;
            Filter = filter;
        }

        public int PageSize { get; }
        public int Page { get; }
        public string Filter { get; }
    }

    /// <summary>Updates the group with UserGroup's Id, or adds it as a new group.</summary>
    public class CreateUpdateUserGroupRequest : IRequest
    {
        public CreateUpdateUserGroupRequest(UserGroupModel userGroup)
        {
            UserGroup = userGroup;
        }

        public UserGroupModel UserGroup { get; }
    }

    public class DeleteUserGroupRequest : IRequest
    {
        public DeleteUserGroupRequest(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }
    }

    /// <summary>Removes every group the sync brought in.</summary>
    public class DeleteSyncedGroupsRequest : IRequest
    {
    }

    public class SyncGroupRequest : IRequest<GroupSyncStatusModel>
    {
    }

    public class CancelSyncGroupRequest : IRequest<GroupSyncStatusModel>
    {
    }

    public class GetGroupSyncStatusRequest : IRequest<GroupSyncStatusModel>
    {
    }

    public class GetCanSyncRequest : IRequest<bool>
    {
    }

    public class GetCanConfigureSyncRequest : IRequest<bool>
    {
    }
}
