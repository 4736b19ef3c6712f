using System.Collections.Generic;
using System.Security.Principal;

namespace PriraTor.WebApps.Administration.Infrastructure.Services;

/// <summary>
/// Standard PriraTor always returns false from IsOtherAdmin and CanOnlyEditOwner; only an
/// overriding implementation may return true.
/// </summary>
public interface IAdminPermissionService
{
    /// <summary>
    /// Indicates the given <paramref name="user"/> is an administrator and has more 
    /// permissions than PriraTor's superadmin is entitled to.
    /// </summary>
    /// <remarks>
    /// This property should never evaluate to true for any version of PriraTor which does not overload this service.
    /// It will always be false for standard PriraTor.
    /// </remarks>
    bool IsOtherAdmin(IPrincipal user);

    /// <summary>
    /// Indicates the given <paramref name="user"/> should only be able to edit their
    /// own user record.
    /// </summary>
    /// <remarks>
    /// This property should never evaluate to true for any version of PriraTor which does not overload this service.
    /// It will always be false for standard PriraTor.
    /// </remarks>
    bool CanOnlyEditOwner(IPrincipal user);

    /// <summary>
    /// Indicates the given <paramref name="user"/> can access the specified <paramref name="controller"/>.
    /// </summary>
    /// <param name="user"></param>
    /// <param name="controller"></param>
    bool HasAccess(IPrincipal user, string controller);

    /// <summary>
    /// Indicates the given <paramref name="user"/> has any permissions.
    /// </summary>
    /// <param name="user"></param>
    bool HasPermissions(IPrincipal user);

    /// <summary>
    /// Indicates the given <paramref name="user"/> is the superadmin.
    /// </summary>
    /// <param name="user"></param>
    bool UserIsSuperAdmin(IPrincipal user);

    /// <summary>
    /// Gets the names of all permissions the user has.
    /// </summary>
    List<string> GetUserPermissions(IPrincipal user);
}
