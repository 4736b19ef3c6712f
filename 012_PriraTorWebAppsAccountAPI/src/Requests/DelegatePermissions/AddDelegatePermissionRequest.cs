/*
 * MediatR command whose Permission names the user who is to receive the current user's delegate
 * permission; the handler looks that user up by id, then by email.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests.DelegatePermissions
{
    public class AddDelegatePermissionRequest:IRequest
    {
        public Permission UserToAdd { get ; set; }

        public AddDelegatePermissionRequest(Permission userToAdd)
        {
            UserToAdd = userToAdd;
        }
    }
}
