/*
 * Contract for pluggable authorizers: Handles tells a dispatcher whether an executor owns a
 * resource and operation, and CreateInstance yields the object that answers Authorize and
 * Authorized for it.
 */
using PriraTor.WebApps.Authorization.PermissionService;
using System.Collections.Generic;
using System.Security.Principal;

namespace PriraTor.WebApps.Authorization.Executors
{
    public interface IPermissionExecutor
    {
        bool Handles(string resource, string operation);
        IPermissionExecutorInstance CreateInstance();
    }

    public interface IPermissionExecutorInstance
    {
        bool Authorize(IPrincipal principal, string resource, string operation);
        IEnumerable<UserSummary> Authorized(string resource, string operation);
    }
}
