/*
 * Records the EF Core target model for this migration of SqliteBackupsDbContext. It has a Backup
 * table for backup definitions and a BackupRun table for individual run records, with their column
 * names, SQLite storage types and database-side defaults. The column names kept here, such as ID,
 * BackupID and ConfigurationJSON, are the ones the repository's LINQ queries and hand-written SQL
 * depend on.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Backups.Migrations
{
    /// <summary>
    /// Binds this migration to SqliteBackupsDbContext. That context sets MigrationsAssembly to its
    /// own assembly, which is where EF looks for this class.
    /// </summary>
    [DbContext(typeof(SqliteBackupsDbContext))]
    [Migration("20221208115615_InitialCreate")]
    public class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {

        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {

        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "6.0.6");

            modelBuilder.Entity("PriraTor.AuthorityServer.Persistence.Sqlite.Backups.Models.BackupDto", b =>
                {
                    // The key lives in a column named ID, the name that the repository's raw
                    // UPDATE statements use in their WHERE clauses.
                    b.Property<long>("Id")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    b.Property<string>("ConfigurationJson")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("ConfigurationJSON");

                    // When an inserted entity still holds the CLR default for a
                    // ValueGeneratedOnAdd property, EF leaves the column out of the INSERT and
                    // SQLite fills it, here with CURRENT_TIMESTAMP.
                    b.Property<DateTime>("Created")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("DATETIME")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // Default 0 marks a new backup as not deleted, which is the value
                    // GetAllBackups filters for; SoftDeleteBackup later sets it to 1.
                    b.Property<long>("Deleted")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasDefaultValueSql("0");

                    // LastCompleted and NextRun may be NULL; UpdateBackupRunTime overwrites both,
                    // and NextRun stays NULL when a create or update request supplies none.
                    b.Property<DateTime?>("LastCompleted")
                        .HasColumnType("DATETIME");

                    b.Property<long>("LastRunSuccessful")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasDefaultValueSql("0");

                    b.Property<string>("Location")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("NextRun")
                        .HasColumnType("DATETIME");

                    b.Property<string>("NotificationEmailAddress")
                        .HasColumnType("TEXT");

                    b.Property<long>("RunLimit")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasDefaultValueSql("0");

                    b.Property<string>("ScheduleConfigurationJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("ScheduleConfigurationJSON");

                    b.Property<long>("SendSuccessEmails")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasDefaultValueSql("0");

                    b.HasKey("Id");

                    // Backup is the table name that the repository's hand-written SQL targets, so
                    // renaming it here also means changing those statements.
                    b.ToTable("Backup", (string)null);
                });

            modelBuilder.Entity("PriraTor.AuthorityServer.Persistence.Sqlite.Backups.Models.BackupRunDto", b =>
                {
                    b.Property<long>("Id")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    // BackupID is stored as TEXT, so GetBackupRuns matches it against the backup
                    // ID converted to a string.
                    b.Property<long>("BackupId")
                        .HasColumnType("TEXT")
                        .HasColumnName("BackupID");

                    b.Property<DateTime>("Created")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("DATETIME")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<long>("Deleted")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasDefaultValueSql("0");

                    b.Property<string>("Errors")
                        .HasColumnType("TEXT");

                    b.Property<string>("FileName")
                        .HasColumnType("TEXT");

                    b.Property<string>("Output")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    // BackupRun is the table that DeleteBackupRun updates directly with SQL.
                    b.ToTable("BackupRun", (string)null);
                });
        }
    }
}
