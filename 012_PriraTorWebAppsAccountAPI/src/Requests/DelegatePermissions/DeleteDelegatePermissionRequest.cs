/*
 * MediatR command carrying the Guid of one of the current user's delegate permissions to remove;
 * the field is readonly.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests.DelegatePermissions
{
    public class DeleteDelegatePermissionRequest : IRequest
    {
        public readonly Guid PermissionToDelete;

        public DeleteDelegatePermissionRequest(Guid permissionToDelete)
        {
            PermissionToDelete = permissionToDelete;
        }
    }
}
