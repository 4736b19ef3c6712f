// Written for the build: maps BackupDto and BackupRunDto onto the Backup and BackupRun tables that
// BackupsDatabaseMigrations creates, as the InitialCreate model snapshot records them.
using PriraTor.AuthorityServer.Persistence.Sqlite.Backups.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Backups.Configurations
{
    internal class BackupEntityTypeConfiguration : IEntityTypeConfiguration<BackupDto>
    {
        public void Configure(EntityTypeBuilder<BackupDto> entity)
        {
            entity.ToTable("Backup");
            entity.HasKey(e => e.Id);
            // The key maps to a column named ID, and the JSON properties map to differently cased
            // column names, so renaming a property here does not rename its column.
            entity.Property(e => e.Id).HasColumnName("ID").HasColumnType("INTEGER");
            entity.Property(e => e.Name).HasColumnType("TEXT").IsRequired();
            entity.Property(e => e.Location).HasColumnType("TEXT").IsRequired();
            entity.Property(e => e.ConfigurationJson).HasColumnName("ConfigurationJSON").HasColumnType("TEXT").IsRequired();
            // The schedule and the notification address may be null; the other text columns are
            // required.
            entity.Property(e => e.ScheduleConfigurationJson).HasColumnName("ScheduleConfigurationJSON").HasColumnType("TEXT").IsRequired(false);
            entity.Property(e => e.NotificationEmailAddress).HasColumnType("TEXT").IsRequired(false);
            // With a SQL default, EF leaves the column out of an insert when the property holds
            // its CLR default, and the database then fills in 0, the same value.
            entity.Property(e => e.Deleted).HasColumnType("INTEGER").HasDefaultValueSql("0");
            entity.Property(e => e.LastRunSuccessful).HasColumnType("INTEGER").HasDefaultValueSql("0");
            entity.Property(e => e.SendSuccessEmails).HasColumnType("INTEGER").HasDefaultValueSql("0");
            entity.Property(e => e.RunLimit).HasColumnType("INTEGER").HasDefaultValueSql("0");
            entity.Property(e => e.NextRun).HasColumnType("DATETIME");
            entity.Property(e => e.LastCompleted).HasColumnType("DATETIME");
            // Created is filled by SQLite's CURRENT_TIMESTAMP, UTC text as yyyy-MM-dd HH:mm:ss,
            // when the entity leaves it at its default on insert.
            entity.Property(e => e.Created).HasColumnType("DATETIME").HasDefaultValueSql("CURRENT_TIMESTAMP").ValueGeneratedOnAdd();
        }
    }

    internal class BackupRunEntityTypeConfiguration : IEntityTypeConfiguration<BackupRunDto>
    {
        public void Configure(EntityTypeBuilder<BackupRunDto> entity)
        {
            entity.ToTable("BackupRun");
            entity.HasKey(e => e.Id);
            entity.Property(e => e.Id).HasColumnName("ID").HasColumnType("INTEGER");
            // The owning backup's id, stored as TEXT and required.
            entity.Property(e => e.BackupId).HasColumnName("BackupID").HasColumnType("TEXT").IsRequired();
            entity.Property(e => e.Output).HasColumnType("TEXT").IsRequired();
            entity.Property(e => e.FileName).HasColumnType("TEXT").IsRequired(false);
            // FileName and Errors may be null, while Output is required, so a run needs at least
            // empty output text.
            entity.Property(e => e.Errors).HasColumnType("TEXT").IsRequired(false);
            entity.Property(e => e.Deleted).HasColumnType("INTEGER").HasDefaultValueSql("0");
            // The same database-side creation stamp as Backup.Created.
            entity.Property(e => e.Created).HasColumnType("DATETIME").HasDefaultValueSql("CURRENT_TIMESTAMP").ValueGeneratedOnAdd();
        }
    }
}
