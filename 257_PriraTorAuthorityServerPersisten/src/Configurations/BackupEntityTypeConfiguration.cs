/*
 * Tells EF Core how BackupDto maps onto the Backups table in SQL Server: the column name and SQL
 * type of each property, which properties are required, and which values the database supplies
 * itself when an insert leaves them out.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class BackupEntityTypeConfiguration : IEntityTypeConfiguration<BackupDto>
{
    public void Configure(EntityTypeBuilder<BackupDto> entity)
    {
        entity.ToTable("Backups");

        // The key is generated by the database on insert, so a new BackupDto does not need an Id
        // of its own.
        entity
            .Property(e => e.Id)
            .IsRequired()
            .HasColumnName("Id")
            .HasColumnType("INT")
            .ValueGeneratedOnAdd();

        // The column is named ConfigurationJSON while the property is ConfigurationJson, so this
        // HasColumnName call must stay in step if either is renamed.
        entity
            .Property(e => e.ConfigurationJson)
            .IsRequired()
            .HasColumnName("ConfigurationJSON")
            .HasColumnType("NVARCHAR(MAX)");

        entity
            .Property(e => e.ScheduleConfigurationJson)
            .HasColumnName("ScheduleConfigurationJSON")
            .HasColumnType("NVARCHAR(MAX)");

        // Created falls back to the server's CURRENT_TIMESTAMP when an insert gives no value.
        entity.Property(e => e.Created).IsRequired().HasDefaultValueSql("CURRENT_TIMESTAMP").HasColumnType("DATETIMEOFFSET");

        entity.Property(e => e.LastCompleted).HasColumnType("DATETIMEOFFSET");

        entity.Property(e => e.Location).IsRequired().HasColumnType("NVARCHAR(MAX)");

        entity.Property(e => e.Name).IsRequired().HasColumnType("NVARCHAR(MAX)");

        entity.Property(e => e.NextRun).HasColumnType("DATETIMEOFFSET");

        entity.Property(e => e.NotificationEmailAddress).HasColumnType("NVARCHAR(MAX)");

        // The three flag columns and RunLimit have a database default of 0, so a row inserted
        // without them stores 0.
        entity.Property(e => e.SendSuccessEmails).IsRequired().HasDefaultValueSql("0").HasColumnType("BIT");

        entity.Property(e => e.LastRunSuccessful).IsRequired().HasDefaultValueSql("0").HasColumnType("BIT");

        entity.Property(e => e.Deleted).IsRequired().HasDefaultValueSql("0").HasColumnType("BIT");

        entity.Property(e => e.RunLimit).IsRequired().HasDefaultValueSql("0").HasColumnType("INT");
    }
}
