/*
 * Maps the Identity tables plus the application's entity sets onto SQL Server with Entity
 * Framework Core. The constructor only stores a logger factory and a connection string, and
 * OnConfiguring turns them into options, so the context needs no DbContextOptions. OnModelCreating
 * lets the Identity base build its schema first, then applies one configuration class per entity
 * set. Queries default to no tracking, so a loaded entity must be attached, for example through
 * DbSet.Update, before changes to it can be saved.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using System.Reflection;

namespace PriraTor.AuthorityServer.Persistence.SqlServer
{
    public class ApplicationDbContext : IdentityDbContext<IdentityUser>
	{
		/// <summary>
		/// Handed to EF Core in OnConfiguring so that its logging goes through the host's loggers.
		/// </summary>
		private readonly ILoggerFactory _loggerFactory;
		/// <summary>
		/// Passed unchanged to UseSqlServer in OnConfiguring.
		/// </summary>
		private readonly string _connectionString;

        /// <summary>
        /// Both arguments are only stored here; nothing reads them until EF Core calls
        /// OnConfiguring on first use.
        /// </summary>
        public ApplicationDbContext(ILoggerFactory logger_factory, string connection_string)
		{
			_loggerFactory = logger_factory;
			_connectionString = connection_string;
		}

		/// <summary>
		/// Each set below has a matching configuration call in OnModelCreating; a set added without
		/// one is mapped by EF Core conventions alone.
		/// </summary>
		public DbSet<BackupDto> Backups { get; set; }
		public DbSet<BackupRunDto> BackupRuns { get; set; }
		public DbSet<ClientDetailsDto> Clients { get; set; }
		public DbSet<Discovery.Entities.DiscoveryProfile> DiscoveryProfiles { get; set; }
		public DbSet<Discovery.Entities.DiscoveryProfileSet> DiscoveryProfileSets { get; set; }		
        public DbSet<LineItems.Entities.GridProfile> GridProfiles { get; set; }
		public DbSet<IDCounterDto> IDCounters { get; set; }
		public DbSet<IDCounterTypeDto> IDCounterTypes { get; set; }
		public DbSet<LineItems.Entities.InputDocument> InputDocuments { get; set; }
		public DbSet<LicenseFileDto> LicenseFiles { get; set; }
		public DbSet<LicensePoolDto> Pools { get; set; }
		public DbSet<LicenseRequestLogDto> LicenseRequests { get; set; }
		public DbSet<MachineDto> Machines { get; set; }
		public DbSet<OnHoldMachineDto> OnHoldMachines { get; set; }
		public DbSet<LineItems.Entities.OutputDocument> OutputDocuments { get; set; }
		public DbSet<ResourceLockDto> ResourceLocks { get; set; }
		public DbSet<TableDto> Tables { get; set; }
		public DbSet<ThroughputCounterDto> ThroughputCounters { get; set; }
		public DbSet<ThroughputQuotaAlertDto> ThroughputQuotaAlerts { get; set; }
		public DbSet<TimedResetIDCounterDto> TimedResetIDCounters { get; set; }
		public DbSet<UserSettingDto> UserSettings { get; set; }

		/// <summary>
		/// Runs when the context is first used and turns the stored fields into provider, logging
		/// and tracking options.
		/// </summary>
		protected override void OnConfiguring(DbContextOptionsBuilder options_builder)
		{
			base.OnConfiguring(options_builder);

			options_builder.UseLoggerFactory(_loggerFactory);

			options_builder.UseSqlServer(_connectionString, options =>
			{
				// Migrations are looked up in the assembly that contains this context, so they
				// must be added to this project.
				options.MigrationsAssembly(Assembly.GetExecutingAssembly().FullName);
			});

			// by default we will assume that all SELECT operations are reads only and do not need to be tracked
			options_builder.UseQueryTrackingBehavior(QueryTrackingBehavior.NoTracking);
			// Keeps entity values and query parameters out of log messages and exception text,
			// even though a logger factory is attached.
			options_builder.EnableSensitiveDataLogging(false);
		}

		/// <summary>
		/// The base call must come first because it builds the Identity tables; the IdentityUser
		/// configuration that follows can then adjust what the base set up.
		/// </summary>
		protected override void OnModelCreating(ModelBuilder model_builder)
        {
            base.OnModelCreating(model_builder);

            new IdentityUserEntityTypeConfiguration().Configure(model_builder.Entity<IdentityUser>());

            new BackupEntityTypeConfiguration().Configure(model_builder.Entity<BackupDto>());
            new BackupRunEntityTypeConfiguration().Configure(model_builder.Entity<BackupRunDto>());
            new ClientDetailsEntityTypeConfiguration().Configure(model_builder.Entity<ClientDetailsDto>());
            new DiscoveryProfileEntityTypeConfiguration().Configure(model_builder.Entity<Discovery.Entities.DiscoveryProfile>());
            new DiscoveryProfileSetEntityTypeConfiguration().Configure(model_builder.Entity<Discovery.Entities.DiscoveryProfileSet>());
			new GridProfileEntityTypeConfiguration().Configure(model_builder.Entity<LineItems.Entities.GridProfile>());
            new IDCounterEntityTypeConfiguration().Configure(model_builder.Entity<IDCounterDto>());
			new IDCounterTypeEntityTypeConfiguration().Configure(model_builder.Entity<IDCounterTypeDto>());
			new GridInputDocumentEntityTypeConfiguration().Configure(model_builder.Entity<LineItems.Entities.InputDocument>());            
            new LicenseFileEntityTypeConfiguration().Configure(model_builder.Entity<LicenseFileDto>());
            new LicensePoolEntityTypeConfiguration().Configure(model_builder.Entity<LicensePoolDto>());
            new LicenseRequestLogEntityTypeConfiguration().Configure(model_builder.Entity<LicenseRequestLogDto>());
            new MachineEntityTypeConfiguration().Configure(model_builder.Entity<MachineDto>());
            new OnHoldMachineEntityTypeConfiguration().Configure(model_builder.Entity<OnHoldMachineDto>());
			new GridOutputDocumentEntityTypeConfiguration().Configure(model_builder.Entity<LineItems.Entities.OutputDocument>());
			new ResourceLockEntityTypeConfiguration().Configure(model_builder.Entity<ResourceLockDto>());
            new TableEntityTypeConfiguration().Configure(model_builder.Entity<TableDto>());
			new ThroughputCounterEntityTypeConfiguration().Configure(model_builder.Entity<ThroughputCounterDto>());
			new ThroughputQuotaAlertEntityTypeConfiguration().Configure(model_builder.Entity<ThroughputQuotaAlertDto>());
			new TimedResetIDCounterEntityTypeConfiguration().Configure(model_builder.Entity<TimedResetIDCounterDto>());
            new UserSettingEntityTypeConfiguration().Configure(model_builder.Entity<UserSettingDto>());                       
        }
    }
}
