/*
 * Maps column mappings to the ItemPropertyColumnMappings table. Each row ties one item property of
 * a job to a column name and a data type, with optional constraints.
 */
using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

internal class ItemPropertyColumnMappingConfiguration : IEntityTypeConfiguration<ItemPropertyColumnMapping>
{
    public void Configure(EntityTypeBuilder<ItemPropertyColumnMapping> builder)
    {
        builder.ToTable("ItemPropertyColumnMappings");

        builder.HasKey(entity => entity.Id);
        builder.Property(entity => entity.Id)
            .HasColumnName("Id")
            .IsRequired();
        // JobId is the foreign key that JobConfiguration sets up with cascade delete, so deleting
        // a job also removes its mappings.
        builder.Property(entity => entity.JobId)
            .HasColumnName("JobId")
            .IsRequired();
        builder.Property(entity => entity.ItemProperty)
            .HasColumnName("ItemProperty")
            .IsRequired();
        builder.Property(entity => entity.ColumnName)
            .HasColumnName("ColumnName")
            .IsRequired();
        builder.Property(entity => entity.DataType)
            .HasColumnName("DataType")
            .IsRequired();
        // Constraints is the only optional column here; every other column must be set on insert.
        builder.Property(entity => entity.Constraints)
            .HasColumnName("Constraints");
    }
}
