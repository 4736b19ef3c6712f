/*
 * Maps ThroughputQuotaAlertDto onto the ThroughputQuotaAlerts table and links each alert to its
 * owning throughput counter through CounterID.
 */
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Configurations;

internal class ThroughputQuotaAlertEntityTypeConfiguration : IEntityTypeConfiguration<ThroughputQuotaAlertDto>
{
    #region Public Methods

    public void Configure(EntityTypeBuilder<ThroughputQuotaAlertDto> entity)
    {
        _ = entity.ToTable("ThroughputQuotaAlerts");

        _ = entity.Property(e => e.ID).IsRequired().ValueGeneratedOnAdd();

        _ = entity.Property(e => e.CounterID).HasColumnType("INTEGER").IsRequired();

        _ = entity.Property(e => e.QuotaThreshold).HasColumnType("INTEGER").IsRequired();

        _ = entity.Property(e => e.AlertSent).HasColumnType("INTEGER").HasConversion<int>().HasDefaultValueSql("0").IsRequired();

        // SentAt has no IsRequired call, so it may stay NULL until a value is written.
        _ = entity.Property(e => e.SentAt).HasColumnType("DATETIME");

        // With ClientSetNull, the database constraint takes no action when a counter is deleted.
        // Entity Framework handles only the alerts it is tracking, rather than relying on a
        // cascade in the database.
        _ = entity.HasOne(d => d.Counter).WithMany(p => p.ThroughputQuotaAlerts).HasForeignKey(d => d.CounterID).OnDelete(DeleteBehavior.ClientSetNull);
    }

    #endregion Public Methods
}
