/*
 * Empty MediatR query answered with the current user's delegate permissions as
 * UserProfileDelegatePermission entries.
 */
using PriraTor.WebApps.Administration.API.Models.Profiles;
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests.DelegatePermissions
{
    public class GetDelegatePermissionsRequest : IRequest<UserProfileDelegatePermission[]>
    {
    }
}
