// Written for the build (not shipped): the first migration of the application database.
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PriraTor.Persistence.Sqlite.Migrations;

/// <summary>
/// The attributes tie this migration to SqliteApplicationDbContext and give its id; EF Core applies
/// migrations in the order of these ids.
/// </summary>
[DbContext(typeof(SqliteApplicationDbContext))]
[Migration("20250101000000_InitialCreate")]
public class InitialCreate : Migration
{
    protected override void Up(MigrationBuilder migration_builder)
    {
        // GlobalCounters is keyed by a string Id; CurrentValue is a 64-bit INTEGER, and
        // LastUpdated is a DateTimeOffset kept as TEXT.
        migration_builder.CreateTable(
            name: "GlobalCounters",
            columns: table => new
            {
                Id = table.Column<string>(type: "TEXT", nullable: false),
                CurrentValue = table.Column<long>(type: "INTEGER", nullable: false),
                LastUpdated = table.Column<DateTimeOffset>(type: "TEXT", nullable: false)
            },
            constraints: table => table.PrimaryKey("PK_GlobalCounters", x => x.Id));

        // KfiGlobals uses an int key that the model snapshot marks as never generated, so each
        // row's Id is set by the code that inserts it.
        migration_builder.CreateTable(
            name: "KfiGlobals",
            columns: table => new
            {
                Id = table.Column<int>(type: "INTEGER", nullable: false),
                Value = table.Column<string>(type: "TEXT", nullable: false),
                Modified = table.Column<DateTime>(type: "TEXT", nullable: false)
            },
            constraints: table => table.PrimaryKey("PK_KfiGlobals", x => x.Id));
    }

    /// <summary>
    /// Drops both tables that Up created; neither table references the other, so the order of the
    /// drops does not matter.
    /// </summary>
    protected override void Down(MigrationBuilder migration_builder)
    {
        migration_builder.DropTable(name: "GlobalCounters");
        migration_builder.DropTable(name: "KfiGlobals");
    }
}
