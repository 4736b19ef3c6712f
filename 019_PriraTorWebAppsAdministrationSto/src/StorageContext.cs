/*
 * Entity Framework Core context that exposes one DbSet for each stored record type and maps each
 * type to a named table keyed by its Id property. QuotaEntryDto and PoolDto exist in several
 * throughput namespaces, all of which are imported, so those sets spell out their namespaces to
 * stay unambiguous. The model also links each Profile to an optional manager profile. Finally,
 * every DateTimeOffset property is stored as a string. The schema subclass runs this configuration
 * first and then adds its own setting.
 */
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Administration.Storage.Dto.Audit;
using PriraTor.WebApps.Administration.Storage.Dto.Classification;
using PriraTor.WebApps.Administration.Storage.Dto.Profiles;
using PriraTor.WebApps.Administration.Storage.Dto.Reports;
using PriraTor.WebApps.Administration.Storage.Dto.SMTP;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput.AppCredit;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput.Capture;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput.Forms;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput.Indexing;
using PriraTor.WebApps.Administration.Storage.Dto.Transactions;
using PriraTor.WebApps.Administration.Storage.Dto.AdminAccess;

namespace PriraTor.WebApps.Administration.Storage;

/// <summary>
/// The options go straight to DbContext, so the provider and connection come from whoever builds
/// the context.
/// </summary>
public class StorageContext(DbContextOptions options) : DbContext(options)
{
    public DbSet<StoredReportDto> Reports { get; set; }

    public DbSet<Profile> Profiles { get; set; }

    public DbSet<ProfileNotification> Notifications { get; set; }

    public DbSet<ProfilePermissionDelegate> DelegatePermissions { get; set; }
    public DbSet<ProfileUserDefinedValue> UserDefinedValues { get; set; }
    
    public DbSet<TransactionDto> Transactions { get; set; }

    /// <summary>
    /// "Dto.Throughput.Forms" resolves against the enclosing namespace. The bare name QuotaEntryDto
    /// would be ambiguous, because the Forms, Indexing and AppCredit namespaces all define it.
    /// </summary>
    public DbSet<Dto.Throughput.Forms.QuotaEntryDto> FormQuotas { get; set; }
    public DbSet<Dto.Throughput.Forms.PoolDto> FormPools { get; set; }

    public DbSet<PriraTor.WebApps.Administration.Storage.Dto.Throughput.Indexing.QuotaEntryDto> IndexingQuotas { get; set; }
    public DbSet<PriraTor.WebApps.Administration.Storage.Dto.Throughput.Indexing.PoolDto> IndexingPools { get; set; }
    public DbSet<PriraTor.WebApps.Administration.Storage.Dto.Throughput.AppCredit.QuotaEntryDto> AppCreditQuotas { get; set; }
    public DbSet<PriraTor.WebApps.Administration.Storage.Dto.Throughput.AppCredit.PoolDto> AppCreditPools { get; set; }
    /// <summary>
    /// Capture quotas use CaptureDto rather than a QuotaEntryDto, and PoolDto here needs its
    /// Capture qualifier.
    /// </summary>
    public DbSet<CaptureDto> CaptureQuotas { get; set; }
    public DbSet<Dto.Throughput.Capture.PoolDto> CapturePools { get; set; }

    public DbSet<ReceivedMessageDto> ReceivedMessages { get; set; }
    
    public DbSet<UserLoginLog> UserLoginLogs { get; set; }
    
    public DbSet<ClassificationDto> ClassificationData { get; set; }
    
    public DbSet<EmailLogDto> EmailLogs { get; set; }
    
    public DbSet<AdminAccessKeyDto> AdminAccessKeys { get; set; }

    /// <summary>
    /// Table names are set explicitly and need not match the DbSet names. For example, the
    /// FormQuotas set maps to table FormsQuotas, and DelegatePermissions maps to
    /// ProfileDelegatePermissions.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder builder)
    {
        builder.Entity<Profile>(dto =>
        {
            dto.ToTable("Profiles");

            // Manager holds the manager's IdentityId, not their Id. Using IdentityId as the
            // principal key makes it an alternate key, so it must be unique across profiles.
            // Because the relation is optional, a null Manager means the profile has no manager.
            // WithMany has no navigation, so a profile cannot list the profiles it manages.
            dto.HasOne(y => y.ManagerProfile)
                .WithMany()
                .HasForeignKey(y => y.Manager)
                .HasPrincipalKey(y => y.IdentityId)
                .IsRequired(false);

            dto.HasKey(dto => dto.Id);
        });
        builder.Entity<ProfileNotification>(dto =>
        {
            dto.ToTable("ProfileNotifications");

            dto.HasKey(dto => dto.Id);
        });
        builder.Entity<ProfilePermissionDelegate>(dto =>
        {
            dto.ToTable("ProfileDelegatePermissions");

            dto.HasKey(dto => dto.Id);
        });
        builder.Entity<TransactionDto>(dto =>
        {
            dto.ToTable("Transactions");

            dto.HasKey(dto => dto.Id);
        });
        builder.Entity<Dto.Throughput.Forms.QuotaEntryDto>(dto => {
            dto.ToTable("FormsQuotas");
            dto.HasKey(dto => dto.Id);
        });
        builder.Entity<Dto.Throughput.Forms.PoolDto>(dto => {
            dto.ToTable("FormPools");
            dto.HasKey(dto => dto.Id);
        });

        builder.Entity<PriraTor.WebApps.Administration.Storage.Dto.Throughput.Indexing.QuotaEntryDto>(dto => {
            dto.ToTable("IndexingQuotas");
            dto.HasKey(dto => dto.Id);
        });
        builder.Entity<PriraTor.WebApps.Administration.Storage.Dto.Throughput.Indexing.PoolDto>(dto => {
            dto.ToTable("IndexingPools");
            dto.HasKey(dto => dto.Id);
        });
        builder.Entity<PriraTor.WebApps.Administration.Storage.Dto.Throughput.AppCredit.QuotaEntryDto>(dto => {
            dto.ToTable("AppCreditQuotas");
            dto.HasKey(dto => dto.Id);
        });
        builder.Entity<PriraTor.WebApps.Administration.Storage.Dto.Throughput.AppCredit.PoolDto>(dto => {
            dto.ToTable("AppCreditPools");
            dto.HasKey(dto => dto.Id);
        });
        builder.Entity<CaptureDto>(dto => {
            dto.ToTable("CaptureQuotas");
            dto.HasKey(dto => dto.Id);
        });
        builder.Entity<Dto.Throughput.Capture.PoolDto>(dto => {
            dto.ToTable("CapturePools");
            dto.HasKey(dto => dto.Id);
        });

        builder.Entity<ReceivedMessageDto>(dto =>
        {
            dto.ToTable("ReceivedMessages");

            dto.HasKey(dto => dto.Id);
        });

        builder.Entity<ProfileUserDefinedValue>(dto =>
        {
            dto.ToTable("ProfileUserDefinedValues");

            dto.HasKey(dto => dto.Id);
        });
        
        builder.Entity<UserLoginLog>(dto =>
        {
            dto.ToTable("UserLoginLogs");

            dto.HasKey(dto => dto.Id);
        });
        
        builder.Entity<ClassificationDto>(dto =>
        {
            dto.ToTable("Classifications");

            dto.HasKey(dto => dto.Id);
        });

        builder.Entity<EmailLogDto>(dto =>
        {
            dto.ToTable("EmailLogs");

            dto.HasKey(dto => dto.Id);
        });

        builder.Entity<AdminAccessKeyDto>(dto =>
        {
            dto.ToTable("AdminAccessKeys");

            dto.HasKey(dto => dto.Id);
        });

        // https://learn.microsoft.com/en-us/ef/core/modeling/value-conversions?tabs=data-annotations#configuring-a-value-converter
        foreach (var entityType in builder.Model.GetEntityTypes().Where(y => !y.IsOwned()))
        {
            // for properties
            var properties = entityType.ClrType.GetProperties().Where(p => p.PropertyType == typeof(DateTimeOffset) || p.PropertyType == typeof(DateTimeOffset?));
            // This loop runs after all the entity blocks above, and it reads whatever types are in
            // the model at that point. Owned types are skipped, and an entity type added after
            // this loop would not get the conversion. Each DateTimeOffset or nullable
            // DateTimeOffset property is found by reflection on the CLR type. It is then
            // configured by entity name and property name to use DateTimeOffsetToStringConverter.
            // That converter stores the value as text that keeps the offset, so database-side
            // comparisons on these columns work on strings.
            foreach (var property in properties)
                builder.Entity(entityType.Name).Property(property.Name).HasConversion(new Microsoft.EntityFrameworkCore.Storage.ValueConversion.DateTimeOffsetToStringConverter());
        }
    }
}
