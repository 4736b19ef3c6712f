/*
 * Loads discovery profile sets together with their DiscoveryProfiles collection by overriding the
 * EfRepository lookups. FindByIdAsync and ListAsync therefore both return sets with profiles
 * filled in, while all other members come from the base class.
 */
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.Discovery.Entities;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Repositories;

public class SqlServerDiscoveryProfileSetsRepository : EfRepository<DiscoveryProfileSet>, IDiscoveryProfileSetsRepository
{
    public SqlServerDiscoveryProfileSetsRepository(ApplicationDbContext db_context) : base(db_context) { }

    /// <summary>
    /// Shared base query. Both overrides build on it, so neither returns a set without its
    /// profiles.
    /// </summary>
    private IQueryable<DiscoveryProfileSet> QueryableIncludingProfiles => DbContext.Set<DiscoveryProfileSet>()
        .Include(p => p.DiscoveryProfiles);

    public override Task<DiscoveryProfileSet?> FindByIdAsync(Guid id)
    {
        return QueryableIncludingProfiles.FirstOrDefaultAsync(p => p.Id == id);
    }

    public override async Task<IEnumerable<DiscoveryProfileSet>> ListAsync()
    {
        return await QueryableIncludingProfiles.ToListAsync();
    }
}
