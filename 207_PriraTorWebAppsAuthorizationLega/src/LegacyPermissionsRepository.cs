/*
 * Answers permission lookups by asking every registered legacy provider whether it covers a
 * resource, then joining the permissions of those that do.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Authorization;

namespace PriraTor.WebApps.Authorization.Legacy
{
	public class LegacyPermissionsRepository : IPermissionsRepository
	{
		private readonly IEnumerable<ILegacyPermissionProvider> _providers;

		public LegacyPermissionsRepository(IEnumerable<ILegacyPermissionProvider> providers)
		{
			_providers = providers;
		}

		public IEnumerable<Permission> ForResource(string resource)
		{
			// Evaluated lazily in provider order; if no provider matches, the result is empty.
			return _providers.Where(p => p.ProvidesForResource(resource)).SelectMany(p => p.Get(resource));
		}
	}

	public interface ILegacyPermissionProvider
	{
		bool ProvidesForResource(string resource);

		IEnumerable<Permission> Get(string resource);
	}
}
