/*
 * Wraps a single user id in a MediatR request that returns no value.
 */
using PriraTor.WebApps.Administration.API.Models.Profiles;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles
{
    public  class AddUserProfileRequest : IRequest
    {
        public string UserId { get; set; }

        public AddUserProfileRequest(string userId)
        {
            UserId = userId;
        }
    }
}
