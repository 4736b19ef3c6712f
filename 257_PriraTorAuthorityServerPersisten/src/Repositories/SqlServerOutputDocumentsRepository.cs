/*
 * Loads OutputDocument entities by primary key through the shared EF repository base, using the
 * context's own key lookup instead of a query.
 */
using PriraTor.AuthorityServer.LineItems;
using PriraTor.AuthorityServer.LineItems.Entities;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Repositories;

public class SqlServerOutputDocumentsRepository : EfRepository<OutputDocument>, IOutputDocumentsRepository {
    public SqlServerOutputDocumentsRepository(ApplicationDbContext db_context)
        : base(db_context) {
    }

    /// <summary>
    /// FindAsync returns an entity the context already tracks without a round trip, otherwise
    /// queries by key, and yields null when no row matches.
    /// </summary>
    public override async Task<OutputDocument?> FindByIdAsync(Guid id) {
        return await DbContext.Set<OutputDocument>().FindAsync(id);
    }
}
