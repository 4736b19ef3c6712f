/*
 * Commits a DbContext's pending changes and turns update failures into a DbCommitResult rather
 * than an exception. Concurrency conflicts, SQLite constraint violations and other update errors
 * each get their own result. Only DbUpdateException and its subclasses are caught; anything else
 * from SaveChangesAsync propagates. For concurrency failures, every property of each conflicting
 * entry is also logged.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.AuthorityServer.Persistence.Sqlite;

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
            return HandleError(ex);
        }
    }

    private DbCommitResult HandleError(DbUpdateException ex)
    {
        _logger.LogWarning(ex, ex.Message);

        // Checked before the constraint case because DbUpdateConcurrencyException derives from
        // DbUpdateException. The conflicting entries go into the result.
        if (ex is DbUpdateConcurrencyException)
        {
            foreach (var entry in ex.Entries)
            {
                LogEntityProperties(entry);
            }
            return DbCommitResult.ConcurrencyError(ex.Message, ex.Entries.ToArray());
        }

        if (ex.InnerException is SqliteException && ((SqliteException)ex.InnerException).SqliteErrorCode == 19) {
            // Constraint failed
            var sqlite_ex = (SqliteException)ex.InnerException;
            // Takes the text after the last ": " as the constraint target. A message ending
            // "failed: $$Tables.TableName'." yields "$$Tables.TableName'.", and trimming trailing
            // periods and quotes leaves "$$Tables.TableName". Without ": ", no columns are
            // reported.
            var idx = sqlite_ex.Message.LastIndexOf(": ", System.StringComparison.InvariantCultureIgnoreCase);
            if (idx > -1) {
                var constraint_columns = sqlite_ex.Message.Substring(idx+2).TrimEnd(new char[] { '.', '\''});
                return DbCommitResult.ContraintError(sqlite_ex.Message, constraint_columns);
            }
            return DbCommitResult.ContraintError(sqlite_ex.Message, null);
        }
        return DbCommitResult.GeneralError(ex.Message);
    }

    private void LogEntityProperties(EntityEntry entry)
    {
        var original_values = entry.OriginalValues;
        var current_values = entry.CurrentValues;
        // GetDatabaseValues queries the database for the row's stored values and returns null when
        // the row no longer exists; Database is then logged empty.
        var database_values = entry.GetDatabaseValues();

        foreach (var property in current_values.Properties)
        {
            object original = original_values[property];
            // Byte arrays such as row versions are logged as Base64 so they show as readable text.
            if (original is byte[] original_byte_array) {
                original = System.Convert.ToBase64String(original_byte_array);
            }
            object current = current_values[property];
            if (current is byte[] current_byte_array) {
                current = System.Convert.ToBase64String(current_byte_array);
            }
            object database = null;
            if (database_values != null)
            {
                database = database_values[property];
                if (database is byte[] database_byte_array) {
                    database = System.Convert.ToBase64String(database_byte_array);
                }
            }
            _logger.LogWarning($"- Property '{property.Name}': Original='{original}' Current='{current}' Database='{database}'");
        }
    }
}
