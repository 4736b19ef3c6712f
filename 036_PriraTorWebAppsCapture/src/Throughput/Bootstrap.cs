/*
 * Prepares storage at startup: it creates the capture directory first and then awaits the
 * migrator, which applies any pending migrations.
 */
using System.IO.Abstractions;
using System.Threading.Tasks;
using PriraTor.WebApps.Capture.Migrations;

namespace PriraTor.WebApps.Capture.Throughput
{
    public class Bootstrap
    {
        private readonly Migrator _migrator;
        private readonly IFileSystem _filesystem;
        
        public Bootstrap(Migrator migrator, IFileSystem filesystem)
        {
            _migrator = migrator;
            _filesystem = filesystem;
        }
        
        public async Task CreateOrUpgradeDb()
        {
            ensureLocalDirectoryCreated();
            await _migrator.Migrate();
        }

        private void ensureLocalDirectoryCreated()
        {
            // CreateDirectory does nothing when the directory already exists, so calling this on
            // every start does not fail.
            _filesystem.Directory.CreateDirectory($"~/App_Data/_internal/capture");
        }
    }
}
