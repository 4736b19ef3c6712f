/*
 * Maps the resource lock entity to the ResourceLocks table. A unique index over Resource and
 * ResourceId makes the database reject a second row for the same pair, so at most one lock row
 * exists per resource. Each lock also records the machine and user holding it, its creation time
 * and an optional expiry.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class ResourceLockEntityTypeConfiguration
    : IEntityTypeConfiguration<ResourceLockDto>
{
    public void Configure(EntityTypeBuilder<ResourceLockDto> entity)
    {
        entity.ToTable("ResourceLocks");

        //Constraints
        entity.HasIndex(e => new { e.Resource, e.ResourceId }, "resource_lock_idx")
            .IsUnique();

        entity.Property(e => e.Id)
            .HasColumnType("INT")
            .IsRequired()
            .ValueGeneratedOnAdd();

        entity.Property(e => e.Created)
            .HasColumnType("DATETIMEOFFSET")
            .HasDefaultValueSql("CURRENT_TIMESTAMP")
            .IsRequired();

        // Expires is nullable, so a lock may be stored without an expiry time.
        entity.Property(e => e.Expires)
            .HasColumnType("DATETIMEOFFSET");

        entity.Property(e => e.Machine)
            .HasColumnType("NVARCHAR(256)")
            .IsRequired();

        entity.Property(e => e.Resource)
            .HasColumnType("NVARCHAR(256)")
            .IsRequired();

        entity.Property(e => e.ResourceId)
            .HasColumnType("NVARCHAR(256)")
            .IsRequired();

        entity.Property(e => e.User)
            .HasColumnType("NVARCHAR(256)")
            .IsRequired();
    }
}
