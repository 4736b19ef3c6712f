/*
 * Maps quota alerts to the ThroughputQuotaAlerts table and ties each alert to one throughput
 * counter, whose ThroughputQuotaAlerts collection lists its alerts.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations
{
    internal class ThroughputQuotaAlertEntityTypeConfiguration : IEntityTypeConfiguration<ThroughputQuotaAlertDto>
    {
        public void Configure(EntityTypeBuilder<ThroughputQuotaAlertDto> entity)
        {
            entity.ToTable("ThroughputQuotaAlerts");

            entity.Property(e => e.Id)
                .HasColumnType("INT")
                .IsRequired()
                .ValueGeneratedOnAdd();

            entity.Property(e => e.CounterId)
                .HasColumnType("INT")
                .IsRequired();

            entity.Property(e => e.QuotaThreshold)
                .HasColumnType("INT")
                .IsRequired();

             entity.Property(e => e.AlertSent)
                .HasColumnType("BIT")
                .HasDefaultValueSql("0")
                .IsRequired();

             entity.Property(e => e.SentAt)
                .HasColumnType("DATETIMEOFFSET");

            // CounterId is the foreign key for this one-to-many link. With ClientSetNull the
            // database constraint gets no cascade rule, so deleting a counter does not delete its
            // alerts in the database, and EF Core acts only on alerts it is tracking.
            entity.HasOne(d => d.Counter)
                .WithMany(p => p.ThroughputQuotaAlerts)
                .HasForeignKey(d => d.CounterId)
                .OnDelete(DeleteBehavior.ClientSetNull);
        }
    }
}
