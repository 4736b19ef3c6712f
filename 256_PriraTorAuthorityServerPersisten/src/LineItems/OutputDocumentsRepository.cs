/*
 * Repository for output documents. The ID lookup uses DbSet.FindAsync, which returns an entity the
 * context already tracks without a query, otherwise loads it by key, and yields null when none
 * exists.
 */
using System;
using System.Threading.Tasks;
using PriraTor.AuthorityServer.LineItems;
using PriraTor.AuthorityServer.LineItems.Entities;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.LineItems
{
    public class OutputDocumentsRepository : EfRepository<OutputDocument>, IOutputDocumentsRepository
    {
        public OutputDocumentsRepository(LineItemsDbContext db_context) : base(db_context)
        {
        }

        public override async Task<OutputDocument> FindByIdAsync(Guid id)
        {
            return await DbContext.Set<OutputDocument>().FindAsync(id);
        }
    }
}
