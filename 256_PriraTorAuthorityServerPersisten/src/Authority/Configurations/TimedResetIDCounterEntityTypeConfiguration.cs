/*
 * Maps TimedResetIDCounterDto onto the TimedResetIDCounters table. Every configured column is
 * required, and only ResetCount is given a database default.
 */
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Configurations;

internal class TimedResetIDCounterEntityTypeConfiguration : IEntityTypeConfiguration<TimedResetIDCounterDto>
{
    #region Public Methods

    public void Configure(EntityTypeBuilder<TimedResetIDCounterDto> entity)
    {
        _ = entity.ToTable("TimedResetIDCounters");

        _ = entity.Property(e => e.ID).IsRequired().ValueGeneratedOnAdd();

        _ = entity.Property(e => e.IDCounterID).HasColumnType("INTEGER").IsRequired();

        // A new row whose ResetCount is still 0 is left to the database default of 0, so the
        // stored count starts at zero either way.
        _ = entity.Property(e => e.ResetCount).HasColumnType("INTEGER").HasDefaultValueSql("0").IsRequired();

        _ = entity.Property(e => e.OriginalValue).HasColumnType("INTEGER").IsRequired();

        _ = entity.Property(e => e.ResetDate).HasColumnType("DATETIME").IsRequired();

        // The 256 length is only declared, since SQLite stores the value as text without checking
        // its length.
        _ = entity.Property(e => e.ResetPeriod).HasColumnType("VARCHAR(256)").IsRequired();
    }

    #endregion Public Methods
}
