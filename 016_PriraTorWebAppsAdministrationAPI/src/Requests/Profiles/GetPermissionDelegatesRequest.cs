/*
 * Carries the user id for a MediatR query whose handler returns that user's delegate permission
 * entries as an array of UserProfileDelegatePermission.
 */
using PriraTor.WebApps.Account.DelegatePermissions;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Models.Profiles;
using JetBrains.Annotations;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles
{
    public class GetPermissionDelegatesRequest : IRequest<UserProfileDelegatePermission[]>
    {        
        public string UserId { get; set; }

        /// <summary>
        /// [NotNull] is only an analyzer hint, and this constructor stores the id without checking
        /// it.
        /// </summary>
        public GetPermissionDelegatesRequest([NotNull] string userId)
        {
            UserId = userId;
        }
    }
}
