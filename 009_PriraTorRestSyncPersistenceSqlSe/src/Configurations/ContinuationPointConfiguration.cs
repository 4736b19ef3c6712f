/*
 * Maps continuation points to the ContinuationPoints table. Only Id and JobId are required, so a
 * row may exist before any Delta or Timestamp has been recorded.
 */
using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

internal class ContinuationPointConfiguration : IEntityTypeConfiguration<ContinuationPoint>
{
    public void Configure(EntityTypeBuilder<ContinuationPoint> builder)
    {
        builder.ToTable("ContinuationPoints");

        builder.HasKey(entity => entity.Id);
        builder.Property(entity => entity.Id)
            .HasColumnName("Id")
            .IsRequired();
        builder.Property(entity => entity.JobId)
            .HasColumnName("JobId")
            .IsRequired();
        // The case-sensitive collation makes SQL comparisons treat "abc" and "ABC" as different
        // Delta values.
        builder.Property(entity => entity.Delta)
            .HasColumnName("Delta")
            .UseCollation("SQL_Latin1_General_CP1_CS_AS");
        builder.Property(entity => entity.Timestamp)
            .HasColumnName("Timestamp");
    }
}
