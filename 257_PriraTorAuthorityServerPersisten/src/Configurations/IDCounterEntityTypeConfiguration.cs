/*
 * Maps counter records onto the IDCounters table and gives most columns database defaults. A row
 * inserted with only a CounterName therefore starts with CurrentValue 1, Step 1, PaddingWidth 0,
 * Disabled off and a creation timestamp. The unique index id_counter_idx ensures that each counter
 * name exists only once.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class IDCounterEntityTypeConfiguration : IEntityTypeConfiguration<IDCounterDto>
{
    public void Configure(EntityTypeBuilder<IDCounterDto> entity)
    {
        entity.ToTable("IDCounters");

        entity.HasIndex(e => e.CounterName, "id_counter_idx").IsUnique();

        // By convention an int property named Id is the key and becomes an identity column, so the
        // database assigns it on insert.
        entity.Property(e => e.Id)
            .HasColumnType("INT")
            .IsRequired()
            .ValueGeneratedOnAdd();

        entity.Property(e => e.CounterName)
            .HasColumnType("NVARCHAR(256)")
            .IsRequired();

        // EF leaves a property with a SQL default out of the insert while it holds its CLR
        // default. An explicit 0 here, in CurrentValue or in Step is therefore stored as 1. The
        // default 1 equals the Id of the seeded "Standard" counter type.
        entity.Property(e => e.CounterType)
            .HasColumnType("INT")
            .HasDefaultValueSql("1")
            .IsRequired();

        // When Created is left at its default, the server fills it from CURRENT_TIMESTAMP.
        entity.Property(e => e.Created)
            .HasColumnType("DATETIMEOFFSET")
            .HasDefaultValueSql("CURRENT_TIMESTAMP")
            .IsRequired();

        entity.Property(e => e.PaddingWidth)
            .HasColumnType("INT")
            .HasDefaultValueSql("0")
            .IsRequired();

        entity.Property(e => e.CurrentValue)
            .HasColumnType("INT")
            .HasDefaultValueSql("1")
            .IsRequired();

        entity.Property(e => e.Prefix)
            .HasColumnType("NVARCHAR(256)")
            .HasDefaultValueSql("''")
            .IsRequired();

        entity.Property(e => e.Step)
            .HasColumnType("INT")
            .HasDefaultValueSql("1")
            .IsRequired();

        entity.Property(e => e.Disabled)
            .HasColumnType("BIT")
            .HasDefaultValueSql("0")
            .IsRequired();
    }
}
