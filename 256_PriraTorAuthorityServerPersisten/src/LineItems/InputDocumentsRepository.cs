/*
 * Repository for input documents over the line-items context. Its ID lookup uses DbSet.FindAsync,
 * which first checks entities the context already tracks, then queries by key, and yields null
 * when no row matches.
 */
using System;
using System.Threading.Tasks;
using PriraTor.AuthorityServer.LineItems;
using PriraTor.AuthorityServer.LineItems.Entities;
namespace PriraTor.AuthorityServer.Persistence.Sqlite.LineItems
{
    public class InputDocumentsRepository : EfRepository<InputDocument>, IInputDocumentsRepository
    {
        public InputDocumentsRepository(LineItemsDbContext db_context) : base(db_context)
        {
        }

        public override async Task<InputDocument> FindByIdAsync(Guid id)
        {
            return await DbContext.Set<InputDocument>().FindAsync(id);
        }
    }
}
