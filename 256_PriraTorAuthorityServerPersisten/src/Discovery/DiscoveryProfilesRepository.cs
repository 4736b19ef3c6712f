/*
 * Repository for single discovery profiles that reads by primary key through the context's Find.
 */
using System;
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.Discovery.Entities;
using Microsoft.EntityFrameworkCore;


namespace PriraTor.AuthorityServer.Persistence.Sqlite.Discovery;

public class DiscoveryProfilesRepository : EfRepository<DiscoveryProfile>, IDiscoveryProfilesRepository
{
    public DiscoveryProfilesRepository(DiscoveryDbContext db_context) : base(db_context)
    {
    }

    public override async Task<DiscoveryProfile?> FindByIdAsync(Guid id)
    {
        // FindAsync returns an entity the context already tracks before it queries the database,
        // and null when nothing matches.
        return await DbContext.Set<DiscoveryProfile>().FindAsync(id);
    }
}
