/*
 * Maps discovery profile sets and their profiles to a SQLite file whose path is given at
 * construction. The constructor derives the connection string from that path. OnConfiguring wires
 * in logging, the SQLite provider, the migrations lookup and no-tracking queries. OnModelCreating
 * applies the two entity configurations. The design-time factory builds the same context for EF
 * Core tooling.
 */
using System.Reflection;
using PriraTor.AuthorityServer.Discovery.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Persistence.Sqlite.Discovery.Configurations;


namespace PriraTor.AuthorityServer.Persistence.Sqlite.Discovery;

public class DiscoveryDbContext : DbContext
{
    public string DatabasePath { get; }
    public string ConnectionString { get; }
    private ILoggerFactory LoggerFactory { get; }

    public DbSet<DiscoveryProfileSet> DiscoveryProfileSets { get; set; }
    public DbSet<DiscoveryProfile> DiscoveryProfiles { get; set; }

    public DiscoveryDbContext(string database_path, ILoggerFactory logger_factory)
    {
        DatabasePath = database_path;
        // For example, a path of data/Discovery.sqlite gives the connection string Data
        // Source=data/Discovery.sqlite;.
        ConnectionString = $"Data Source={database_path};";
        LoggerFactory = logger_factory;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        optionsBuilder.UseLoggerFactory(LoggerFactory);
        optionsBuilder.UseSqlite(ConnectionString, options =>
        {
            // Migrations are looked up in the assembly that holds this context.
            options.MigrationsAssembly(Assembly.GetExecutingAssembly().FullName!);
        });
        // Queries return untracked entities, so changes made to them are not saved unless they are
        // attached to the context again.
        optionsBuilder.UseQueryTrackingBehavior(QueryTrackingBehavior.NoTracking);
        // The shipped model snapshot comes from an older EF Core; its small differences to the
        // current model are no pending change of this schema.
        optionsBuilder.ConfigureWarnings(warnings => warnings.Ignore(Microsoft.EntityFrameworkCore.Diagnostics.RelationalEventId.PendingModelChangesWarning));
    }

    protected override void OnModelCreating(ModelBuilder model_builder)
    {
        var sets = new DiscoveryProfileSetEntityTypeConfiguration();
        sets.Configure(model_builder.Entity<DiscoveryProfileSet>());

        var prof = new DiscoveryProfileEntityTypeConfiguration();
        prof.Configure(model_builder.Entity<DiscoveryProfile>());
    }
}


internal class DiscoveryDbContextDesignTimeFactory : IDesignTimeDbContextFactory<DiscoveryDbContext>
{
    public DiscoveryDbContext CreateDbContext(string[] args)
    {
        var logger_factory = new LoggerFactory();
        // The relative file name resolves against the working directory of the EF Core tools.
        return new DiscoveryDbContext("Discovery.sqlite", logger_factory);
    }
}
