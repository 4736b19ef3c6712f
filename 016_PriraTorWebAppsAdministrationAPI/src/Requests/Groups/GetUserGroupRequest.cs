/*
 * Immutable MediatR request that asks for the user group with the given Guid, answered as a
 * UserGroupModel.
 */
using PriraTor.WebApps.Administration.API.Models.Groups;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Groups;

public class GetUserGroupRequest : IRequest<UserGroupModel>
{
    public GetUserGroupRequest(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; }
}
