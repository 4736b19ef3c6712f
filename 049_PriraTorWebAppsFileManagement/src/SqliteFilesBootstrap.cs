/*
 * Applies EF Core migrations to the SQLite file database, then switches it to write-ahead logging.
 */
using System.Threading.Tasks;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.FileManagement;

public class SqliteFilesBootstrap : IFileDbBootstrap
{
    private readonly FileStorageContext _context;

    public SqliteFilesBootstrap(FileStorageContext context)
    {
        _context = context;
    }

    public async Task Bootstrap()
    {
        using (_context)
        {
            await _context.Database.MigrateAsync();

            // WAL mode is stored in the database file, so it persists beyond this connection.
            await _context.Database.ExecuteSqlRawAsync("PRAGMA journal_mode = wal");
        }
    }
}
