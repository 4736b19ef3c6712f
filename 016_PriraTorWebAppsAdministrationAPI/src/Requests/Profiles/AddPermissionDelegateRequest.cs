/*
 * Pairs a user id with a delegate user id in a MediatR request that returns no value, both set by
 * the constructor.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles
{
    public class AddPermissionDelegateRequest : IRequest
    {
        public string UserId { get; set; }
        public string DelegateUserId { get; set; }
        public AddPermissionDelegateRequest(string userId, string delegateUserId)
        {
            UserId = userId;
            DelegateUserId = delegateUserId;
        }
    }
}
