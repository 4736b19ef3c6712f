/*
 * Exposes the discovery profile and profile set repositories as one unit of work.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.Persistence.SqlServer.Repositories;

namespace PriraTor.AuthorityServer.Persistence.SqlServer
{
	public class DiscoveryUnitOfWork : UnitOfWork, IDiscoveryUnitOfWork
	{		
		public DiscoveryUnitOfWork(ApplicationDbContext db_context, ILogger<DiscoveryUnitOfWork> logger)
			: base(db_context, logger)
		{
			// Both repositories and the base UnitOfWork share one context and change tracker, so a
			// save through it writes changes made in either repository.
			DiscoveryProfileSets = new SqlServerDiscoveryProfileSetsRepository(db_context);
			DiscoveryProfiles = new SqlServerDiscoveryProfilesRepository(db_context);
        }

		#region IDiscoveryUnitOfWork interface implementations

		public IDiscoveryProfileSetsRepository DiscoveryProfileSets { get; }
		public IDiscoveryProfilesRepository DiscoveryProfiles { get; }

		#endregion
	}	
}
