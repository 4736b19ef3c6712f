// Written for the build (not shipped): the application database (SQLite) holding the KFI global
// variables and the global counters; its tables come from the migrations in Migrations/.
using System;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.Persistence.Sqlite;

public class SqliteApplicationDbContext : DbContext
{
    private readonly ISqliteApplicationDatabasePath _databasePath;

    public SqliteApplicationDbContext(ISqliteApplicationDatabasePath database_path)
    {
        _databasePath = database_path;
    }

    public DbSet<KfiGlobalDto> KfiGlobals => Set<KfiGlobalDto>();

    public DbSet<GlobalCounterDto> GlobalCounters => Set<GlobalCounterDto>();

    protected override void OnConfiguring(DbContextOptionsBuilder options_builder)
    {
        options_builder.UseSqlite($"Data Source={_databasePath.Value}");
    }

    protected override void OnModelCreating(ModelBuilder model_builder)
    {
        model_builder.Entity<KfiGlobalDto>(entity =>
        {
            entity.ToTable("KfiGlobals");
            entity.HasKey(e => e.Id);
            // The ids are the global variable numbers the KFIs name, never generated.
            entity.Property(e => e.Id).ValueGeneratedNever();
        });

        model_builder.Entity<GlobalCounterDto>(entity =>
        {
            entity.ToTable("GlobalCounters");
            entity.HasKey(e => e.Id);
        });
    }
}

public class KfiGlobalDto
{
    public int Id { get; set; }

    public string Value { get; set; } = string.Empty;

    public DateTime Modified { get; set; }
}

public class GlobalCounterDto
{
    public string Id { get; set; } = string.Empty;

    public long CurrentValue { get; set; }

    public DateTimeOffset LastUpdated { get; set; }
}
