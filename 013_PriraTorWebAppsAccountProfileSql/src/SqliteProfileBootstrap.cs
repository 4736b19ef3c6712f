/*
 * Prepares profile storage at startup. It ensures the profile data directory exists, then applies
 * any pending EF Core migrations to the context's database. The directory step runs before
 * migration.
 */
using System.IO.Abstractions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Account.Profile.Sqlite
{
    public class SqliteProfileBootstrap : IProfileBootstrap
    {
        private readonly SqliteProfileContext _context;
        private readonly IFileSystem _filesystem;

        public SqliteProfileBootstrap(SqliteProfileContext context, IFileSystem filesystem)
        {
            _context = context;
            _filesystem = filesystem;
        }

        public async Task Bootstrap()
        {
            ensureLocalDirectoryCreated();
            await _context.Database.MigrateAsync();
        }

        private void ensureLocalDirectoryCreated()
        {
            var directory = @"~/App_Data/_internal/profile";
            // CreateDirectory also creates missing parent directories, so the whole nested path
            // appears in one call.
            if (!_filesystem.Directory.Exists(directory))
            {
                _filesystem.Directory.CreateDirectory(directory);
            }
        }
    }
}
