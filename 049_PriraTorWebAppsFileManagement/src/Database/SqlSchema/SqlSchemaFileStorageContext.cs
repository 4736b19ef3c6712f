// Written for the build: the file-management database on SQL Server in its own schema, IndexingFiles (the
// schema the deferred index job and the migration history table use), as the web app registers it.
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.FileManagement.Database.SqlSchema;

public class SqlSchemaFileStorageContext : FileStorageContext
{
    public const string Schema = "IndexingFiles";

    public SqlSchemaFileStorageContext(DbContextOptions options) : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        builder.HasDefaultSchema(Schema);
        base.OnModelCreating(builder);
    }
}
