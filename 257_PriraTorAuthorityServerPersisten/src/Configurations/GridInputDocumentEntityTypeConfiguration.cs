/*
 * Maps the grid InputDocument entity onto the GridInputDocuments table, using the same column
 * layout as the grid output documents. Each document belongs to one GridProfile through ParentId.
 * That foreign key and its cascade delete are set up in the GridProfile configuration, so removing
 * a grid profile removes its input documents.
 */
using PriraTor.AuthorityServer.LineItems.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class GridInputDocumentEntityTypeConfiguration : IEntityTypeConfiguration<InputDocument>
{
    public void Configure(EntityTypeBuilder<InputDocument> entity)
    {
        entity.ToTable("GridInputDocuments")
            .HasKey(p => p.Id);

        // When the Id is still unset on add, EF creates the Guid key, so new documents can be
        // saved without assigning one.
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

        entity.Property(p => p.CompactedData)
            .HasColumnType("NVARCHAR(MAX)")
            .IsRequired();

        entity.Property(p => p.ParentId)
            .HasColumnType("UNIQUEIDENTIFIER")
            .IsRequired();

        // SQL Server maintains this value. EF compares it on update and delete and throws when the
        // row changed after it was read.
        entity.Property(p => p.RowVersion)
            .HasColumnType("ROWVERSION")
            .IsRowVersion();

        // A name may repeat under different grid profiles but only once per profile. For example,
        // "a" can exist under parent X and under parent Y, but not twice under X.
        entity.HasIndex(p => new {p.Name, p.ParentId})
            .IsUnique();
    }
}
