// Written for the build: the file-management database on SQLite, as the web app registers it (089
// FilesModule); its schema comes from the migration in Infrastructure/EF/Migrations. DateTimeOffset values are stored
// as text, as 056's IndexingSqliteReadContext stores them, so that queries compare them (SQLite has no such type).
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace PriraTor.WebApps.FileManagement.Database.Sqlite;

public class SqliteFileStorageContext : FileStorageContext
{
    public SqliteFileStorageContext(DbContextOptions options) : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        base.OnModelCreating(builder);

        foreach (var entity in builder.Model.GetEntityTypes().Where(y => !y.IsOwned()))
        {
            foreach (var property in entity.ClrType.GetProperties().Where(p =>
                         p.PropertyType == typeof(DateTimeOffset) ||
                         p.PropertyType == typeof(DateTimeOffset?)))
            {
                builder
                    .Entity(entity.Name)
                    .Property(property.Name)
                    .HasConversion(new DateTimeOffsetToStringConverter());
            }
        }
    }
}
