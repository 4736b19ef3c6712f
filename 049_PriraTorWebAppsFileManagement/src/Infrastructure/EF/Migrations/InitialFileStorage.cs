// Written for the build: the first schema of the file-management database (the tables FileStorageContext
// maps), applied by the bootstraps' MigrateAsync for each provider's context. Column types are left to the
// provider.
using PriraTor.WebApps.FileManagement.Database.Sqlite;
using PriraTor.WebApps.FileManagement.Database.SqlSchema;
using PriraTor.WebApps.FileManagement.Database.SqlServer;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PriraTor.WebApps.FileManagement.Infrastructure.EF.Migrations;

/// <summary>
/// Up creates Files first, then the tables that point at it, and for providers other than SQLite
/// adds the subject key to Attachments last, once that table exists. A null schema puts every table
/// in the provider's default schema.
/// </summary>
internal static class InitialFileStorage
{
    /// <summary>
    /// All three migration classes use this id, each bound to its own context by its DbContext
    /// attribute, so every provider records the same migration name.
    /// </summary>
    public const string Id = "20260101000000_InitialFileStorage";

    public static void Up(MigrationBuilder migration, string schema)
    {
        // SQLite takes a reference to a table made later; SQL Server needs the constraint added afterwards.
        bool sqlite = migration.ActiveProvider == "Microsoft.EntityFrameworkCore.Sqlite";

        // SubjectId is nullable, so a file can exist without a subject attachment.
        migration.CreateTable("Files", schema: schema, columns: t => new
        {
            Id = t.Column<Guid>(nullable: false),
            Created = t.Column<DateTimeOffset>(nullable: false),
            Deleted = t.Column<bool>(nullable: false),
            MarkedForDeletion = t.Column<DateTimeOffset>(nullable: true),
            SubjectId = t.Column<Guid>(nullable: true)
        }, constraints: t =>
        {
            t.PrimaryKey("PK_Files", f => f.Id);
            if (sqlite)
                t.ForeignKey("FK_Files_Attachments_SubjectId", f => f.SubjectId, "Attachments", "Id", schema);
        });

        // Attachments and Artefacts share one column layout, and the table name fills the key
        // names: the Artefacts pass gives PK_Artefacts and FK_Artefacts_Files_StoredFileDtoId.
        foreach (var table in new[] { "Attachments", "Artefacts" })
        {
            migration.CreateTable(table, schema: schema, columns: t => new
            {
                Id = t.Column<Guid>(nullable: false),
                Name = t.Column<string>(nullable: true),
                Path = t.Column<string>(nullable: true),
                StoredFileDtoId = t.Column<Guid>(nullable: true)
            }, constraints: t =>
            {
                t.PrimaryKey($"PK_{table}", a => a.Id);
                t.ForeignKey($"FK_{table}_Files_StoredFileDtoId", a => a.StoredFileDtoId, "Files", "Id", schema);
            });
        }

        // An artefact also keeps the type and tool it was made with.
        migration.AddColumn<string>("Type", "Artefacts", schema: schema, nullable: true);
        migration.AddColumn<string>("Tool", "Artefacts", schema: schema, nullable: true);

        migration.CreateTable("Metadata", schema: schema, columns: t => new
        {
            Id = t.Column<Guid>(nullable: false),
            Key = t.Column<string>(nullable: true),
            Value = t.Column<byte[]>(nullable: true),
            StoredFileDtoId = t.Column<Guid>(nullable: true)
        }, constraints: t =>
        {
            t.PrimaryKey("PK_Metadata", m => m.Id);
            t.ForeignKey("FK_Metadata_Files_StoredFileDtoId", m => m.StoredFileDtoId, "Files", "Id", schema);
        });

        migration.CreateTable("HistoryEvents", schema: schema, columns: t => new
        {
            Id = t.Column<Guid>(nullable: false),
            Timestamp = t.Column<DateTimeOffset>(nullable: false),
            Type = t.Column<string>(nullable: true),
            User = t.Column<string>(nullable: true),
            Payload = t.Column<byte[]>(nullable: true),
            StoredFileDtoId = t.Column<Guid>(nullable: true)
        }, constraints: t =>
        {
            t.PrimaryKey("PK_HistoryEvents", h => h.Id);
            t.ForeignKey("FK_HistoryEvents_Files_StoredFileDtoId", h => h.StoredFileDtoId, "Files", "Id", schema);
        });

        // Any provider whose name is not exactly the SQLite one takes this path; the constraint
        // keeps the same name as the inline SQLite one, so both schemas carry
        // FK_Files_Attachments_SubjectId.
        if (!sqlite)
            migration.AddForeignKey("FK_Files_Attachments_SubjectId", "Files", "SubjectId", "Attachments", schema, principalSchema: schema, principalColumn: "Id");

        // Every StoredFileDtoId column gets an index named after its table, such as
        // IX_Metadata_StoredFileDtoId, and SubjectId on Files gets one too.
        foreach (var table in new[] { "Attachments", "Artefacts", "Metadata", "HistoryEvents" })
            migration.CreateIndex($"IX_{table}_StoredFileDtoId", table, "StoredFileDtoId", schema);
        migration.CreateIndex("IX_Files_SubjectId", "Files", "SubjectId", schema);
    }
}

[DbContext(typeof(SqliteFileStorageContext))]
[Migration(InitialFileStorage.Id)]
public class SqliteInitialFileStorage : Migration
{
    /// <summary>
    /// SQLite and SQL Server pass a null schema, so their tables land in the default schema.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder) => InitialFileStorage.Up(migrationBuilder, null);
}

[DbContext(typeof(SqlServerFileStorageContext))]
[Migration(InitialFileStorage.Id)]
public class SqlServerInitialFileStorage : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder) => InitialFileStorage.Up(migrationBuilder, null);
}

[DbContext(typeof(SqlSchemaFileStorageContext))]
[Migration(InitialFileStorage.Id)]
public class SqlSchemaInitialFileStorage : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The schema is made before the shared Up runs, so the tables can be created inside it.
        migrationBuilder.EnsureSchema(SqlSchemaFileStorageContext.Schema);
        InitialFileStorage.Up(migrationBuilder, SqlSchemaFileStorageContext.Schema);
    }
}
