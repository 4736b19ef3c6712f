/*
 * Makes GridProfile lookups load both the InputDocuments and OutputDocuments collections.
 * FindByIdAsync and ListAsync are overridden to run through one shared query carrying both
 * includes, and the remaining repository members are inherited from EfRepository.
 */
using PriraTor.AuthorityServer.LineItems;
using PriraTor.AuthorityServer.LineItems.Entities;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Repositories;

public class SqlServerGridProfilesRepository : EfRepository<GridProfile>, IGridProfilesRepository
{
    public SqlServerGridProfilesRepository(ApplicationDbContext db_context) : base(db_context) { }
    
    /// <summary>
    /// Both includes sit on this one query, so a new override should start here to keep the
    /// document collections loaded.
    /// </summary>
    private IQueryable<GridProfile> GridProfilesIncludingDocuments => DbContext.Set<GridProfile>()
        .Include(p => p.InputDocuments)
        .Include(p => p.OutputDocuments);

    public override Task<GridProfile?> FindByIdAsync(Guid id)
    {
        return GridProfilesIncludingDocuments.FirstOrDefaultAsync(p => p.Id == id);
    }

    public override async Task<IEnumerable<GridProfile>> ListAsync()
    {
        return await GridProfilesIncludingDocuments.ToListAsync();
    }
}
