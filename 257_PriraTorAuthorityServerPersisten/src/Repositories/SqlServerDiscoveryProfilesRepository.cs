/*
 * Overrides only FindByIdAsync to use the context's FindAsync, which may return an already-tracked
 * DiscoveryProfile without querying and loads no related entities. All other behaviour is
 * inherited from EfRepository.
 */
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.Discovery.Entities;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Repositories;

public class SqlServerDiscoveryProfilesRepository : EfRepository<DiscoveryProfile>, IDiscoveryProfilesRepository
{
    public SqlServerDiscoveryProfilesRepository(ApplicationDbContext db_context) : base(db_context) { }

    public override async Task<DiscoveryProfile?> FindByIdAsync(Guid id)
    {
        return await DbContext.Set<DiscoveryProfile>().FindAsync(id);
    }
}
