// Written for the build: the base of DiscoveryUnitOfWork and LineItemsUnitOfWork, the SQL Server
// form of the SQLite module's UnitOfWork. SaveChangesAsync turns update failures into
// DbCommitResult values; SQL Server reports unique-key violations as errors 2601 and 2627.
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.SqlServer;

public class UnitOfWork
{
    private readonly DbContext _context;
    private readonly ILogger _logger;

    public UnitOfWork(DbContext db_context, ILogger logger)
    {
        _context = db_context;
        _logger = logger;
    }

    public async Task<DbCommitResult> SaveChangesAsync()
    {
        try
        {
            await _context.SaveChangesAsync();
            return DbCommitResult.Success();
        }
        catch (DbUpdateException ex)
        {
            _logger.LogWarning(ex, ex.Message);

            if (ex is DbUpdateConcurrencyException)
            {
                return DbCommitResult.ConcurrencyError(ex.Message, ex.Entries.ToArray());
            }

            if (ex.InnerException is SqlException sql_ex && (sql_ex.Number == 2601 || sql_ex.Number == 2627))
            {
                return DbCommitResult.ContraintError(sql_ex.Message, null);
            }

            return DbCommitResult.GeneralError(ex.Message);
        }
    }
}
