/*
 * Applies any pending Entity Framework Core migrations to the file storage database through the
 * injected context, then disposes that context.
 */
using System;
using System.Threading.Tasks;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.FileManagement
{
    public class SqlServerBootstrap : IFileDbBootstrap
    {
        private readonly FileStorageContext _context;

        public SqlServerBootstrap(FileStorageContext context)
        {
            _context = context;
        }

        public async Task Bootstrap()
        {
            // Disposing the injected context here means each instance can bootstrap only once.
            using (_context)
            {
                await _context.Database.MigrateAsync();
            }
        }
    }
}
