/*
 * Reads grid profiles from the line-items context with their input and output documents eagerly
 * loaded. It overrides the base repository's ID lookup and full listing so that both return
 * profiles with those two collections filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.AuthorityServer.LineItems;
using PriraTor.AuthorityServer.LineItems.Entities;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.LineItems
{
    public class GridProfilesRepository : EfRepository<GridProfile>, IGridProfilesRepository
    {
        public GridProfilesRepository(LineItemsDbContext db_context) : base(db_context)
        {

        }

        /// <summary>
        /// Shared query root for both overrides. Being expression-bodied, it builds a fresh query
        /// with both Include calls on every use.
        /// </summary>
        IQueryable<GridProfile> GridProfilesIncludingDocuments
            => DbContext.Set<GridProfile>().Include(p => p.InputDocuments).Include(p => p.OutputDocuments);

        public override Task<GridProfile> FindByIdAsync(Guid id)
        {
            return GridProfilesIncludingDocuments.FirstOrDefaultAsync(p => p.Id == id);

        }

        public override async Task<IEnumerable<GridProfile>> ListAsync()
        {
            return await GridProfilesIncludingDocuments.ToListAsync();
        }
    }
}
