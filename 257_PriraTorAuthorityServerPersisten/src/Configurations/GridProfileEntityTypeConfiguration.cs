/*
 * Maps GridProfile onto the GridProfiles table and ties it to two child tables, input documents
 * and output documents, which both point back to it through their ParentId. Unlike its documents,
 * the profile has no CompactedData or ParentId column of its own.
 */
using PriraTor.AuthorityServer.LineItems.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class GridProfileEntityTypeConfiguration : IEntityTypeConfiguration<GridProfile>
{
    public void Configure(EntityTypeBuilder<GridProfile> entity)
    {
        entity.ToTable("GridProfiles")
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

        entity.Property(p => p.BuildVersion)
            .HasColumnType("INT")
            .IsRequired();

        // This uses the same row version concurrency check as the child documents.
        entity.Property(p => p.RowVersion)
            .HasColumnType("ROWVERSION")
            .IsRowVersion();

        // Grid profile names are unique across the whole table, while document names only need to
        // be unique within one profile.
        entity.HasIndex(p => p.Name)
            .IsUnique();

        // Both collections cascade, so deleting one grid profile deletes its input and its output
        // documents in the same operation.
        entity.HasMany(grid => grid.InputDocuments)
            .WithOne(doc => doc.Parent)
            .HasForeignKey(doc => doc.ParentId)
            .OnDelete(DeleteBehavior.Cascade);

        entity.HasMany(grid => grid.OutputDocuments)
            .WithOne(doc => doc.Parent)
            .HasForeignKey(doc => doc.ParentId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
