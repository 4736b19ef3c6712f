// Written for the build: the file-management database on SQLite, as the web app registers it (089
// FilesModule); its schema comes from the migration in Infrastructure/EF/Migrations.
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.FileManagement.Database.Sqlite;

public class SqliteFileStorageContext : FileStorageContext
{
    public SqliteFileStorageContext(DbContextOptions options) : base(options)
    {
    }
}
