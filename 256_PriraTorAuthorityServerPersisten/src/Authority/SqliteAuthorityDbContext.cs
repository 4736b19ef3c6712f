/*
 * An Entity Framework Core context over a single SQLite file that adds licensing, machine,
 * counter, lock, alert and user-setting tables to the ASP.NET Identity schema. The constructor
 * only stores a file path and a logger factory. OnConfiguring turns that path into a connection
 * string, wires in logging, points migrations at this assembly and switches queries to
 * no-tracking. OnModelCreating lets the Identity base map its tables first, then applies one
 * configuration object per entity type.
 */
using PriraTor.AuthorityServer.Persistence.Sqlite.Configurations;
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Configurations;
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;


using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Data.Sqlite;
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority
{
    public class SqliteAuthorityDbContext : IdentityDbContext<IdentityUser>
    {
        private readonly string _databasePath;
        private readonly ILoggerFactory _loggerFactory;



        /// <summary>
        /// Provider setup is not passed in as DbContextOptions; every instance rebuilds it from
        /// these two values in OnConfiguring.
        /// </summary>
        public SqliteAuthorityDbContext(string database_path, ILoggerFactory logger_factory)
        {
            _databasePath = database_path;
            _loggerFactory = logger_factory;
        }

        public string DatabasePath => _databasePath;

        #region DbSets

        public virtual DbSet<ClientDetailsDto> Clients { get; set; }
        public virtual DbSet<IDCounterDto> IDCounters { get; set; }
        public virtual DbSet<IDCounterTypeDto> IDCounterTypes { get; set; }
        public virtual DbSet<LicenseFileDto> LicenseFiles { get; set; }
        public virtual DbSet<MachineDto> Machines { get; set; }
        public virtual DbSet<OnHoldMachineDto> OnHoldMachines { get; set; }
        public virtual DbSet<LicensePoolDto> Pools { get; set; }
        public virtual DbSet<ResourceLockDto> ResourceLocks { get; set; }
        public virtual DbSet<ThroughputCounterDto> ThroughputCounters { get; set; }
        public virtual DbSet<ThroughputQuotaAlertDto> ThroughputQuotaAlerts { get; set; }
        public virtual DbSet<TimedResetIDCounterDto> TimedResetIDCounters { get; set; }
        public virtual DbSet<UserSettingDto> UserSettings { get; set; }

        #endregion

        #region DbContextOverrides
        protected override void OnConfiguring(DbContextOptionsBuilder options_builder)
        {
            base.OnConfiguring(options_builder);
            // Only DataSource is set, so every other Microsoft.Data.Sqlite connection setting
            // keeps its default.
            var connection = new SqliteConnectionStringBuilder();
            connection.DataSource = _databasePath;

            options_builder.UseLoggerFactory(_loggerFactory);
            options_builder.UseSqlite(connection.ToString(), options =>
                options.MigrationsAssembly(System.Reflection.Assembly.GetExecutingAssembly().FullName));

            // Queries return detached entities, so an edited entity must be attached or passed to
            // Update before SaveChanges, or the change is not written.
            options_builder.UseQueryTrackingBehavior(QueryTrackingBehavior.NoTracking);
        }

        protected override void OnModelCreating(ModelBuilder model_builder)
        {
            // The base call maps the Identity tables first; the IdentityUser configuration after
            // it can then refine that mapping.
            base.OnModelCreating(model_builder);

            new IdentityUserEntityTypeConfiguration().Configure(model_builder.Entity<IdentityUser>());

            // Each entity is configured by hand, so a new DbSet also needs a matching Configure
            // line here.
            new ClientDetailsEntityTypeConfiguration().Configure(model_builder.Entity<ClientDetailsDto>());
            new IDCounterEntityTypeConfiguration().Configure(model_builder.Entity<IDCounterDto>());
            new IDCounterTypeEntityTypeConfiguration().Configure(model_builder.Entity<IDCounterTypeDto>());
            new LicenseFileEntityTypeConfiguration().Configure(model_builder.Entity<LicenseFileDto>());
            new MachineEntityTypeConfiguration().Configure(model_builder.Entity<MachineDto>());
            new OnHoldMachineEntityTypeConfiguration().Configure(model_builder.Entity<OnHoldMachineDto>());
            new LicensePoolEntityTypeConfiguration().Configure(model_builder.Entity<LicensePoolDto>());
            new ResourceLockEntityTypeConfiguration().Configure(model_builder.Entity<ResourceLockDto>());
            new ThroughputCounterEntityTypeConfiguration().Configure(model_builder.Entity<ThroughputCounterDto>());
            new ThroughputQuotaAlertEntityTypeConfiguration().Configure(model_builder.Entity<ThroughputQuotaAlertDto>());
            new TimedResetIDCounterEntityTypeConfiguration().Configure(model_builder.Entity<TimedResetIDCounterDto>());
            new UserSettingEntityTypeConfiguration().Configure(model_builder.Entity<UserSettingDto>());
        }

        #endregion
    }
}
