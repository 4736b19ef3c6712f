using System;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.FileManagement
{
    public class SqliteBootstrap : IFileDbBootstrap
    {
        private readonly FileStorageContext _context;

        public SqliteBootstrap(FileStorageContext context)
        {
            _context = context;
        }

        /// <summary>
        /// WAL mode is stored in the database file itself, so later connections keep it.
        /// </summary>
        public async Task Bootstrap()
        {
            // Disposes the injected context afterwards, so Bootstrap works only once per instance.
            using (_context)
            {
                await _context.Database.MigrateAsync();

                // must be set after migration to avoid 
                // SQLite Error 1: 'cannot change into wal mode from within a transaction.'
                //
                // https://www.sqlite.org/wal.html
                // https://www.sqlite.org/pragma.html#pragma_journal_mode
                await _context.Database.ExecuteSqlRawAsync("PRAGMA journal_mode = wal");
            }
        }
    }
}
