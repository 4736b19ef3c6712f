/*
 * Prepares reporting storage by creating a local directory through the injected file system, then
 * applying pending Entity Framework Core migrations to the reporting context, in that order.
 */
using System.IO.Abstractions;
using System.Threading.Tasks;
using PriraTor.WebApps.Reporting.Infastructure.EF;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Reporting
{
    public class SqliteReportingBootstrap
    {
        private readonly ReportingContext _reportingContext;
        private readonly IFileSystem _filesystem;

        public SqliteReportingBootstrap(IFileSystem filesystem, ReportingContext reportingContext)
        {
            _reportingContext = reportingContext;
            _filesystem = filesystem;
        }

        public async Task Bootstrap()
        {
            ensureLocalDirectoryCreated();
            // MigrateAsync applies any pending migrations and creates the database if it does not
            // exist yet, so awaiting it means Bootstrap completes only once the schema is current.
            await _reportingContext.Database.MigrateAsync();
        }

        private void ensureLocalDirectoryCreated()
        {
            _filesystem.Directory.CreateDirectory("~/App_Data/_internal/reporting/");
        }
    }
}
