/*
 * Carries one user id for a MediatR query, which its handler answers with a UserProfile built from
 * that user's profile summary.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Profiles;
using JetBrains.Annotations;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles
{
    public class GetProfileRequest : IRequest<UserProfile>
    {
        public string UserId { get; set; }

        public GetProfileRequest([NotNull] string userId)
        {
            UserId = userId;
        }
    }
}
