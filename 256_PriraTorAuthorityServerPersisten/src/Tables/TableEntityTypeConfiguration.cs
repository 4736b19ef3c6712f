using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using PriraTor.AuthorityServer.Persistence.Sqlite.Tables.Models;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Tables;

internal class TableEntityTypeConfiguration : IEntityTypeConfiguration<TableDto>
{

    public void Configure(EntityTypeBuilder<TableDto> entity)
    {
        entity.ToTable("$$Tables");
        // Table names are unique, so registering one twice fails with a constraint error.
        entity.HasIndex(e => e.TableName, "id_table_idx").IsUnique(true);

        entity.Property(e => e.Id)
            .IsRequired(true)
            .HasColumnName("ID")
            .HasColumnType("INTEGER")
            .ValueGeneratedOnAdd();
        // The database fills Created on insert; LastModified has no default and must be set by the
        // caller.
        entity.Property(e => e.Created)
            .IsRequired()
            .HasColumnType("DATETIME")
            .HasDefaultValueSql("CURRENT_TIMESTAMP");
        entity.Property(e => e.LastModified)
            .IsRequired()
            .HasColumnType("DATETIME");
        entity.Property(e => e.TableName)
            .IsRequired(true)
            .HasColumnType("VARCHAR(256)");
    }
}
