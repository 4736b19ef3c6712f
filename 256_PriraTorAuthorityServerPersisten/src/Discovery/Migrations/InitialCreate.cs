// Written for the build: creates the discovery profile tables of DiscoveryDbContext's model; see
// ModelTablesMigration.
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Discovery.Migrations
{
    [DbContext(typeof(DiscoveryDbContext))]
    [Migration("20230101000000_InitialCreate")]
    public class InitialCreate : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            ModelTablesMigration.CreateTables(migrationBuilder,
                new DiscoveryDbContext(":memory:", NullLoggerFactory.Instance),
                table => true);
        }
    }
}
