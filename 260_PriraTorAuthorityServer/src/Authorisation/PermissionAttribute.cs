using Microsoft.AspNetCore.Authorization;

namespace PriraTor.AuthorityServer.Authorisation;

/// <summary>
/// Authorize requests against the policy built for the given permission name.
/// </summary>
public class PermissionAttribute : AuthorizeAttribute
{
    /// <summary>
    /// Ties the endpoint to a policy named after the permission, e.g. "Backups.Read" becomes
    /// "Permission:Backups.Read".
    /// </summary>
    public PermissionAttribute(string permission)
    {
        Permission = permission;
        Policy = PermissionPolicyName.Create(permission);
    }




    public string Permission { get; }
}
