// Written for the build: FilesModule names the migration history table's schema "migrationsSchema", as the SQL
// Server options builder called it before EF Core named the parameter "schema"; this passes it on.
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace PriraTor.WebApps.Web.Helpers;

internal static class SqlServerOptionsExtensions
{
    public static SqlServerDbContextOptionsBuilder MigrationsHistoryTable(this SqlServerDbContextOptionsBuilder builder,
        string tableName, string migrationsSchema) => builder.MigrationsHistoryTable(tableName, schema: migrationsSchema);
}
