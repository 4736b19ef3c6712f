/*
 * Maps the DiscoveryProfile entity onto the DiscoveryProfiles table for EF Core on SQL Server and
 * sets each column's SQL type and nullability. The link to its parent set, with ParentId as the
 * foreign key and cascade delete, is configured from the DiscoveryProfileSet side.
 */
using PriraTor.AuthorityServer.Discovery.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class DiscoveryProfileEntityTypeConfiguration : IEntityTypeConfiguration<DiscoveryProfile>
{
    public void Configure(EntityTypeBuilder<DiscoveryProfile> entity)
    {
        entity.ToTable("DiscoveryProfiles")
            .HasKey(p => p.Id);

        // When a new profile is added with Id still at its default, EF generates the Guid itself,
        // so callers need not assign one.
        entity.Property(p => p.Id)
            .HasColumnType("UNIQUEIDENTIFIER")
            .ValueGeneratedOnAdd();

        entity.Property(p => p.Name)
            .HasColumnType("NVARCHAR(256)")
            .IsRequired();

        entity.Property(p => p.Position)
            .HasColumnType("INT")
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

        entity.Property(p => p.BuildVersion)
            .HasColumnType("INT")
            .IsRequired();

        entity.Property(p => p.CompactedData)
            .HasColumnType("NVARCHAR(MAX)")
            .IsRequired();

        entity.Property(p => p.ParentId)
            .HasColumnType("UNIQUEIDENTIFIER")
            .IsRequired();

        // Acts as a concurrency token, so an update or delete fails with a concurrency exception
        // if another writer changed the row after it was read.
        entity.Property(p => p.RowVersion)
            .HasColumnType("ROWVERSION")
            .IsRowVersion();

        // Names only have to be unique within one parent. Two profiles named "A" may sit under
        // different sets, but the database rejects a second "A" with the same ParentId.
        entity.HasIndex(p => new {p.Name, p.ParentId})
            .IsUnique();
    }
}
