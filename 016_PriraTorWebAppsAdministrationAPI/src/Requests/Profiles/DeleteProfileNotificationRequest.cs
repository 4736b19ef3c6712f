/*
 * Names a profile notification by Guid and a user id in a MediatR request with no result.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles
{
    public class DeleteProfileNotificationRequest : IRequest
    {
        public Guid Id { get; set; }
        public string UserId { get; set; }
        public DeleteProfileNotificationRequest(Guid id, string userId)
        {
            Id = id;
            UserId = userId;
        }
    }
}
