/*
 * Defines the IDCounters table, one row per named counter with the name kept unique. Database
 * defaults cover the type, start value, step, padding width, prefix, creation time and disabled
 * flag, so a row inserted with only a CounterName is complete, because the ID is generated.
 */
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Configurations;

internal class IDCounterEntityTypeConfiguration : IEntityTypeConfiguration<IDCounterDto>
{
    public void Configure(EntityTypeBuilder<IDCounterDto> entity)
    {
        entity.ToTable("IDCounters");

        // The index is unique: SaveChanges fails if a second row would carry a CounterName that
        // already exists.
        entity.HasIndex(e => e.CounterName, "id_counter_idx")
            .IsUnique();

        entity.Property(e => e.ID)
            .IsRequired()
            .ValueGeneratedOnAdd();

        entity.Property(e => e.CounterName)
            .IsRequired()
            .HasColumnType("VARCHAR(256)");

        entity.Property(e => e.CounterType)
            .IsRequired()
            .HasDefaultValueSql("1")
            .HasColumnType("INTEGER");

        entity.Property(e => e.Created)
            .IsRequired()
            .HasDefaultValueSql("CURRENT_TIMESTAMP")
            .HasColumnType("DATETIME");

        entity.Property(e => e.PaddingWidth)
            .IsRequired()
            .HasDefaultValueSql("0")
            .HasColumnType("INTEGER");

        // Example: a new counter whose CurrentValue is left at 0 is left out of the INSERT as the
        // CLR default, so SQLite stores 1. An explicit 0 cannot be saved on insert this way.
        entity.Property(e => e.CurrentValue)
            .IsRequired()
            .HasDefaultValueSql("1")
            .HasColumnType("INTEGER");

        entity.Property(e => e.Prefix)
            .IsRequired()
            .HasDefaultValueSql("''")
            .HasColumnType("VARCHAR(256)");

        entity.Property(e => e.Step)
            .IsRequired()
            .HasDefaultValueSql("1")
            .HasColumnType("INTEGER");

        entity.Property(e => e.Disabled)
            .IsRequired()
            .HasDefaultValueSql("0")
            .HasColumnType("INTEGER")
            .HasConversion<int>();
    }

}
