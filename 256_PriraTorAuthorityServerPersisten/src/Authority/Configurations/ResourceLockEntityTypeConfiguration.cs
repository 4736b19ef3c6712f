/*
 * Maps resource locks to the ResourceLocks table. Each row records the machine and user for a
 * resource, when the row was created, and an optional expiry.
 */
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Configurations;

internal class ResourceLockEntityTypeConfiguration : IEntityTypeConfiguration<ResourceLockDto>
{
    public void Configure(EntityTypeBuilder<ResourceLockDto> entity)
    {
        entity.ToTable("ResourceLocks");

        // The index is composite and unique: the database rejects a second row with the same
        // Resource and ResourceID. For example, a second row for ("Pool", "7") is rejected, while
        // ("Pool", "8") is accepted.
        entity.HasIndex(e => new { e.Resource, e.ResourceID }, "resource_lock_idx")
            .IsUnique();

        entity.Property(e => e.ID)
            .IsRequired()
            .ValueGeneratedOnAdd();

        entity.Property(e => e.Created)
            .IsRequired()
            .HasDefaultValueSql("CURRENT_TIMESTAMP")
            .HasColumnType("DATETIME");

        // Nullable when the property allows it; this mapping does not remove expired rows.
        entity.Property(e => e.Expires)
            .HasColumnType("DATETIME");

        entity.Property(e => e.Machine)
            .IsRequired()
            .HasColumnType("VARCHAR(256)");

        entity.Property(e => e.Resource)
            .IsRequired()
            .HasColumnType("VARCHAR(256)");

        entity.Property(e => e.ResourceID)
            .IsRequired()
            .HasColumnType("VARCHAR(256)");

        entity.Property(e => e.User)
            .IsRequired()
            .HasColumnType("VARCHAR(256)");
    }
}
