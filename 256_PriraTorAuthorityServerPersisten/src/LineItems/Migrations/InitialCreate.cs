// Written for the build: creates the grid profile and document tables of LineItemsDbContext's
// model; see ModelTablesMigration.
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.LineItems.Migrations
{
    [DbContext(typeof(LineItemsDbContext))]
    [Migration("20230101000000_InitialCreate")]
    public class InitialCreate : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            ModelTablesMigration.CreateTables(migrationBuilder,
                new LineItemsDbContext(":memory:", NullLoggerFactory.Instance),
                table => true);
        }
    }
}
