/*
 * Identifies one permission delegate entry by Guid, together with a user id, in a MediatR request
 * that returns no value.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles
{
    public class DeletePermissionDelegateRequest : IRequest
    {
        public string UserId { get; set; }
        public Guid PermissionDelegateId { get; set; }

        public DeletePermissionDelegateRequest(string userId, Guid permissionDelegateId)
        {
            UserId = userId;
            PermissionDelegateId = permissionDelegateId;
        }
    }
}
