/*
 * Maps the throughput counter model to the ThroughputCounters table for SQL Server, fixing each
 * column's type, whether it is required and which columns the database fills with defaults. EF
 * Core runs Configure while building the model once this configuration is applied, and these
 * settings then shape migrations and the SQL it generates.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations
{
    internal class ThroughputCounterEntityTypeConfiguration : IEntityTypeConfiguration<ThroughputCounterDto>
    {
        public void Configure(EntityTypeBuilder<ThroughputCounterDto> entity)
        {
            entity.ToTable("ThroughputCounters");

            // ValueGeneratedOnAdd leaves Id to the database on insert, so a new row gets its
            // number only after SaveChanges.
            entity.Property(e => e.Id)
                .HasColumnType("INT")
                .IsRequired()
                .ValueGeneratedOnAdd();

            entity.Property(e => e.Checksum)
                .HasColumnType("NVARCHAR(64)")
                .IsRequired();

            // CURRENT_TIMESTAMP is used only when the insert leaves Created out, which EF Core
            // does while the property still holds its CLR default.
            entity.Property(e => e.Created)
                .HasColumnType("DATETIMEOFFSET")
                .HasDefaultValueSql("CURRENT_TIMESTAMP")
                .IsRequired();

            entity.Property(e => e.Expires)
                .HasColumnType("DATETIMEOFFSET")
                .IsRequired();

            // Without IsRequired, this column's nullability follows the property's CLR type.
            entity.Property(e => e.LastMonthlyReport)
                .HasColumnType("DATETIMEOFFSET");

            // The default SQL gives an empty string rather than NULL when no value is sent.
            entity.Property(e => e.LicenseInfo)
                .HasColumnType("NVARCHAR(MAX)")
                .HasDefaultValueSql("''")
                .IsRequired();

            entity.Property(e => e.MonthlyReportDay)
                .HasColumnType("INT")
                .HasDefaultValueSql("1")
                .IsRequired();

            entity.Property(e => e.SendMonthlyReport)
                .HasColumnType("BIT")
                .HasDefaultValueSql("0")
                .IsRequired();

           entity.Property(e => e.Name)
                .HasColumnType("NVARCHAR(64)")
                .IsRequired();

             entity.Property(e => e.Quota)
                .HasColumnType("INT")
                .IsRequired();

             entity.Property(e => e.PageMode)
                .HasColumnType("BIT")
                .HasDefaultValueSql("0")
                .IsRequired();

            entity.Property(e => e.CurrentCount)
                .HasColumnType("INT")
                .HasDefaultValueSql("0")
                .IsRequired();

        }
    }
}
