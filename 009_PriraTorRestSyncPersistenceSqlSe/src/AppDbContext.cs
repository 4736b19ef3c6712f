/*
 * Sets up the Entity Framework Core context for SQL Server. The connection string comes from
 * AppDbContextOptions, and every table, including the migrations history table, goes into one
 * shared schema. DatabaseMigrator reads the same schema name and creates that schema before
 * migrations run.
 */
using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using PriraTor.RestSync.Persistence.SqlServer.Configurations;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace PriraTor.RestSync.Persistence.SqlServer;

public class AppDbContext : DbContext
{
    /// <summary>
    /// This name is used for the default schema, the history table location and DatabaseMigrator,
    /// so changing it moves every table to a new schema.
    /// </summary>
    public const string Schema = "ERS";
    private readonly AppDbContextOptions _options;

    public DbSet<Project> Projects { get; set; }
    public DbSet<OAuthAccessToken> OAuthAccessTokens { get; set; }
    public DbSet<ContinuationPoint> ContinuationPoints { get; set; }
    public DbSet<ConnectionProfile> ConnectionProfiles { get; set; }

    /// <summary>
    /// The constructor takes the custom options object instead of DbContextOptions, so the provider
    /// and connection are set in OnConfiguring rather than by the caller.
    /// </summary>
    public AppDbContext(AppDbContextOptions options) 
    {
        _options = options;
    }
    protected override void OnConfiguring(DbContextOptionsBuilder options_builder)
    {
        // The history table stays in the same schema as the tables, so Migrate looks for its
        // applied list there.
        options_builder.UseSqlServer(_options.ConnectionString, x =>  x.MigrationsHistoryTable(
            "__EFMigrationsHistory", schema: Schema));
    }

    protected override void OnModelCreating(ModelBuilder model_builder)
    {
        model_builder.HasDefaultSchema(Schema); 
        model_builder.ApplyConfiguration(new ProjectConfiguration());
        model_builder.ApplyConfiguration(new AuthenticationProfileConfiguration());
        model_builder.ApplyConfiguration(new NoneAuthenticationProfileConfiguration());
        model_builder.ApplyConfiguration(new BasicAuthenticationProfileConfiguration());
        model_builder.ApplyConfiguration(new OAuthAuthenticationProfileConfiguration());
        model_builder.ApplyConfiguration(new JobPacAuthenticationProfileConfiguration());
        model_builder.ApplyConfiguration(new ProjectRequestHeaderConfiguration());
        model_builder.ApplyConfiguration(new JobConfiguration());
        model_builder.ApplyConfiguration(new JobQueryParameterConfiguration());
        model_builder.ApplyConfiguration(new JobRequestHeaderConfiguration());
        model_builder.ApplyConfiguration(new ScheduleConfiguration());
        model_builder.ApplyConfiguration(new OAuthAccessTokenConfiguration());
        model_builder.ApplyConfiguration(new ItemPropertyColumnMappingConfiguration());
        model_builder.ApplyConfiguration(new ConnectionProfileConfiguration());
        model_builder.ApplyConfiguration(new SftpConnectionProfileConfiguration());
    }
}
