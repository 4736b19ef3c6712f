/*
 * Dispatches permission questions to the first registered executor whose Handles accepts the
 * resource and operation, and creates a fresh executor instance for each call. When no executor
 * matches, Authorize denies and Authorized returns an empty list, so unknown resources get no
 * access.
 */
using PriraTor.WebApps.Authorization.Executors;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Authorization
{
    public class IntrospectivePermissionsService : IPermissionsService
    {
        private readonly IEnumerable<IPermissionExecutor> _executors;


        public IntrospectivePermissionsService(IEnumerable<IPermissionExecutor> executors)
        {
            _executors = executors;
        }

        public bool Authorize(IPrincipal principal, string resource, string operation)
        {
            // A null resource returns false before any executor's Handles is asked.
            if (resource == null)
                return false;

            var executor = getExecutor(resource, operation);

            return executor != null && executor.CreateInstance().Authorize(principal, resource, operation);
        }

        private IPermissionExecutor getExecutor(string resource, string operation)
        {
            // Registration order decides overlaps: the first executor that accepts wins, and later
            // ones are never asked.
            return _executors.FirstOrDefault(e => e.Handles(resource, operation));
        }
        

        public IEnumerable<UserSummary> Authorized(string resource, string operation)
        {
            // Unlike Authorize, there is no null check here, so a null resource reaches each
            // Handles as given.
            return getExecutor(resource, operation)?.CreateInstance().Authorized(resource, operation) ?? Enumerable.Empty<UserSummary>();
        }
    }
}
