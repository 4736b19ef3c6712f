/*
 * Grants each requested operation on one resource to the administrator role, producing one
 * permission per operation.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Authorization.Agents;

namespace PriraTor.WebApps.Authorization.Legacy
{
	public static class LegacyPermissionProvider
	{
		public static IEnumerable<Permission> GetMaintenanceModePermissions(string resource, params string[] operation)
		{
			// Evaluated lazily; an empty operation array yields no permissions.
			return operation.Select(op =>
				Permission.Create(new RoleAgent("http://norvetra.prirator.com.au/security/roles/administrator"), resource, op, true));
		}
	}
}
