/*
 * Registers a database-context health check for each of four EF contexts (indexing read, file
 * storage, forms read and storage) on the given builder, and returns the builder so further calls
 * can be chained.
 */
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Indexing.ReadModel;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.WebApps.Web.Helpers;

public static class HealthCheck {
    public static IHealthChecksBuilder AddDatabaseHealthChecks(IHealthChecksBuilder healthChecker) {
        return healthChecker
            .AddDbContextCheck<IndexingReadContext>()
            .AddDbContextCheck<FileStorageContext>()
            .AddDbContextCheck<FormsReadContext>()
            .AddDbContextCheck<StorageContext>();
    }
}
