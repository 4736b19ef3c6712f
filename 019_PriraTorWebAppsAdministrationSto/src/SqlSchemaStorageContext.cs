/*
 * Reuses the full StorageContext model but puts its tables under a named default schema.
 */
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.Storage;

public class SqlSchemaStorageContext(DbContextOptions options) : StorageContext(options)
{
    protected override void OnModelCreating(ModelBuilder builder)
    {
        base.OnModelCreating(builder);

        // nameof gives the schema name "StorageContext".
        builder.HasDefaultSchema(nameof(StorageContext));

    }
}
