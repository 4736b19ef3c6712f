/*
 * Contract for permission checks: whether one principal may perform an operation on a resource,
 * and which users may.
 */
using System.Collections.Generic;
using System.Security.Claims;
using System.Security.Principal;

namespace PriraTor.WebApps.Authorization.PermissionService;

public interface IPermissionsService
{
    bool Authorize(IPrincipal principal, string resource, string operation);

    IEnumerable<UserSummary> Authorized(string resource, string operation);
}
