// Written for the build: creates the ASP.NET Core Identity tables (AspNetUsers, AspNetRoles and
// their claims, logins, roles and tokens) in the authority database; see ModelTablesMigration.
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Migrations
{
    [DbContext(typeof(SqliteAuthorityDbContext))]
    [Migration("20230101000000_IdentitySchema")]
    public class IdentitySchema : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            ModelTablesMigration.CreateTables(migrationBuilder,
                new SqliteAuthorityDbContext(":memory:", NullLoggerFactory.Instance),
                table => table.StartsWith("AspNet", StringComparison.Ordinal));
        }
    }
}
