/*
 * Maps DiscoveryProfileSet onto the DiscoveryProfileSets table and defines its one-to-many link to
 * DiscoveryProfile rows, which belong to a set through their ParentId.
 */
using PriraTor.AuthorityServer.Discovery.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class DiscoveryProfileSetEntityTypeConfiguration : IEntityTypeConfiguration<DiscoveryProfileSet>
{
    public void Configure(EntityTypeBuilder<DiscoveryProfileSet> entity)
    {
        entity.ToTable("DiscoveryProfileSets")
            .HasKey(p => p.Id);

        entity.Property(p => p.Id)
            .HasColumnType("UNIQUEIDENTIFIER")
            .ValueGeneratedOnAdd();

        entity.Property(p => p.Name)
            .HasColumnType("NVARCHAR(256)")
            .IsRequired();

        entity.Property(p => p.CreatedBy)
            .HasColumnType("NVARCHAR(MAX)")
            .IsRequired();

        entity.Property(p => p.CreatedTime)
            .HasColumnType("NVARCHAR(MAX)")
            .IsRequired();

        entity.Property(p => p.ModifiedBy)
            .HasColumnType("NVARCHAR(MAX)")
            .IsRequired();

        entity.Property(p => p.ModifiedTime)
            .HasColumnType("NVARCHAR(MAX)")
            .IsRequired();

        // This row version is the set's concurrency check. Saving a set that someone else changed
        // after it was read throws instead of overwriting their change.
        entity.Property(p => p.RowVersion)
            .HasColumnType("ROWVERSION")
            .IsRowVersion();

        // Unlike profile names, set names must be unique across the whole table.
        entity.HasIndex(p => p.Name)
            .IsUnique();

        // Deleting a set also deletes all its profiles. When changes are detected, a profile added
        // to a tracked set's DiscoveryProfiles gets that set's Id as its ParentId.
        entity.HasMany(i => i.DiscoveryProfiles)
            .WithOne(doc => doc.Parent)
            .HasForeignKey(doc => doc.ParentId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
