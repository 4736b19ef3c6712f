/*
 * Maps ThroughputCounterDto onto the ThroughputCounters table, setting the SQLite column types,
 * which columns are required and which get database-side defaults.
 */
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Configurations;

internal class ThroughputCounterEntityTypeConfiguration : IEntityTypeConfiguration<ThroughputCounterDto>
{
    #region Public Methods

    public void Configure(EntityTypeBuilder<ThroughputCounterDto> entity)
    {
        _ = entity.ToTable("ThroughputCounters");

        _ = entity.Property(e => e.ID).IsRequired().ValueGeneratedOnAdd();

        // SQLite does not enforce VARCHAR lengths, so 64 is declared here but never checked by the
        // database.
        _ = entity.Property(e => e.Checksum).HasColumnType("VARCHAR(64)").IsRequired();

        // When Created is left at its CLR default, Entity Framework omits it on insert and SQLite
        // fills in the current UTC time.
        _ = entity.Property(e => e.Created).HasColumnType("DATETIME").HasDefaultValueSql("CURRENT_TIMESTAMP").IsRequired();

        _ = entity.Property(e => e.Expires).HasColumnType("DATETIME").IsRequired();

        _ = entity.Property(e => e.LastMonthlyReport).HasColumnType("DATETIME");

        _ = entity.Property(e => e.LicenseInfo).HasColumnType("TEXT").HasDefaultValueSql("''").IsRequired();

        // The same default rule applies here: a new counter whose MonthlyReportDay is still 0 is
        // inserted as 1.
        _ = entity.Property(e => e.MonthlyReportDay).HasColumnType("INTEGER").HasDefaultValueSql("1").IsRequired();

        // The value is converted to int so it lands in an INTEGER column, and PageMode below is
        // stored the same way.
        _ = entity.Property(e => e.SendMonthlyReport).HasColumnType("INTEGER").HasConversion<int>().HasDefaultValueSql("0").IsRequired();

        _ = entity.Property(e => e.Name).HasColumnType("VARCHAR(64)").IsRequired();

        _ = entity.Property(e => e.Quota).HasColumnType("INTEGER").IsRequired();

        _ = entity.Property(e => e.PageMode).HasColumnType("INTEGER").HasConversion<int>().HasDefaultValueSql("0").IsRequired(true);

        _ = entity.Property(e => e.CurrentCount).HasColumnType("INTEGER").HasDefaultValueSql("0").IsRequired();
    }

    #endregion Public Methods
}
