/*
 * Maps the lookup table entity to the LookupTables table, with a unique index on TableName so each
 * name appears in at most one row, plus created and last-modified timestamps.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class TableEntityTypeConfiguration 
    : IEntityTypeConfiguration<TableDto>
{
    public void Configure(EntityTypeBuilder<TableDto> entity)
    {
        entity.ToTable("LookupTables");

        //Constraints
        entity.HasIndex(e => e.TableName, "id_table_idx")
            .IsUnique();

        entity.Property(e => e.Id)
            .HasColumnName("Id")
            .HasColumnType("INT")
            .IsRequired()
            .ValueGeneratedOnAdd();

        entity.Property(e => e.Created)
            .HasColumnType("DATETIMEOFFSET")
            .HasDefaultValueSql("CURRENT_TIMESTAMP")
            .IsRequired();

        // Unlike Created, LastModified has no database default, so the value on the entity is
        // always written, even if left at its CLR default.
        entity.Property(e => e.LastModified)
            .HasColumnType("DATETIMEOFFSET")
            .IsRequired();

        entity.Property(e => e.TableName)
            .HasColumnType("NVARCHAR(256)")
            .IsRequired();
    }
}
