/*
 * Gives input documents a repository on the shared EF context, with lookup by Guid key.
 */
using PriraTor.AuthorityServer.LineItems;
using PriraTor.AuthorityServer.LineItems.Entities;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Repositories;

public class SqlServerInputDocumentsRepository : EfRepository<InputDocument>, IInputDocumentsRepository
{
    public SqlServerInputDocumentsRepository(
        ApplicationDbContext db_context
        ) : base(db_context)
    {
    }

    public override async Task<InputDocument?> FindByIdAsync(Guid id)
    {
        // FindAsync returns an already tracked entity without querying, otherwise queries by
        // primary key; null if absent.
        return await this.DbContext.Set<InputDocument>().FindAsync(id);
    }
}
