/*
 * Maps BackupRunDto onto the BackupRuns table, one row per recorded run of a backup: its output
 * text, an optional file name and errors, and a Deleted flag that defaults to 0 in the database.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class BackupRunEntityTypeConfiguration : IEntityTypeConfiguration<BackupRunDto>
{
    public void Configure(EntityTypeBuilder<BackupRunDto> entity)
    {
        entity.ToTable("BackupRuns");

        // As with Backups, the Id is generated by the database on insert.
        entity
            .Property(e => e.Id)
            .IsRequired()
            .HasColumnName("Id")
            .HasColumnType("INT")
            .ValueGeneratedOnAdd();

        entity
            .Property(e => e.BackupId)
            .IsRequired()
            .HasColumnName("BackupId")
            .HasColumnType("NVARCHAR(MAX)");

        // Created takes the server's CURRENT_TIMESTAMP when an insert leaves it out.
        entity.Property(e => e.Created).IsRequired().HasDefaultValueSql("CURRENT_TIMESTAMP").HasColumnType("DATETIMEOFFSET");

        entity.Property(e => e.Output).IsRequired().HasColumnType("NVARCHAR(MAX)");

        entity.Property(e => e.FileName).HasColumnType("NVARCHAR(MAX)");

        entity.Property(e => e.Errors).HasColumnType("NVARCHAR(MAX)");

        entity.Property(e => e.Deleted).IsRequired().HasDefaultValueSql("0").HasColumnType("BIT");
    }
}
