// Generated for the build (dotnet ef migrations add InitialCreate) from 009's model: the shipped part
// had no migration that creates its tables, so DatabaseMigrator would have left SQL Server empty.
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PriraTor.RestSync.Persistence.SqlServer.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every table below lives in the ERS schema, and this call creates the schema first if
            // the database lacks it; Down drops the tables but leaves the schema in place.
            migrationBuilder.EnsureSchema(
                name: "ERS");

            // One table holds every connection profile kind. Type, a string of at most 21
            // characters, tells the rows apart, and the kind-specific columns HostAddress, Port,
            // PrivateKey and Passphrase are nullable so that a row of any kind fits. Name uses a
            // case-insensitive collation but has no index, so two profiles may share a name.
            migrationBuilder.CreateTable(
                name: "ConnectionProfiles",
                schema: "ERS",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Type = table.Column<string>(type: "nvarchar(21)", maxLength: 21, nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: false, collation: "SQL_Latin1_General_CP1_CI_AS"),
                    HostAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Port = table.Column<int>(type: "int", nullable: true),
                    Username = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Password = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PrivateKey = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Passphrase = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Other tables refer to a profile only by value (Jobs.FileDataSourceId), with
                    // no foreign key, so deleting a profile does not change the jobs that name it.
                    table.PrimaryKey("PK_ConnectionProfiles", x => x.Id);
                });

            // JobId is a plain column with neither a foreign key nor an index, so removing a job
            // does not cascade here. Delta is free text, and Timestamp is a datetimeoffset, so the
            // start time of a run is stored together with its offset.
            migrationBuilder.CreateTable(
                name: "ContinuationPoints",
                schema: "ERS",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    JobId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Delta = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Timestamp = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ContinuationPoints", x => x.Id);
                });

            // ProjectId is again unconstrained and unindexed. AccessToken and RefreshToken use a
            // case-sensitive collation, so two tokens that differ only in letter case compare as
            // different. ExpiresAt is nullable so that an answer without an expiry can still be
            // stored.
            migrationBuilder.CreateTable(
                name: "OAuthAccessTokens",
                schema: "ERS",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ProjectId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AccessToken = table.Column<string>(type: "nvarchar(max)", nullable: true, collation: "SQL_Latin1_General_CP1_CS_AS"),
                    ExpiresAt = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    RefreshToken = table.Column<string>(type: "nvarchar(max)", nullable: true, collation: "SQL_Latin1_General_CP1_CS_AS"),
                    Scope = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ErrorCode = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ErrorDescription = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OAuthAccessTokens", x => x.Id);
                });

            // Name is nvarchar(450) rather than max because the unique index UX_Projects_Name
            // needs an indexable key: a max column cannot be a key, and 450 two-byte characters
            // stay within a 900-byte key. With the case-insensitive collation, Sales and sales
            // count as the same name, so the second insert fails.
            migrationBuilder.CreateTable(
                name: "Projects",
                schema: "ERS",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(450)", nullable: false, collation: "SQL_Latin1_General_CP1_CI_AS"),
                    Enabled = table.Column<bool>(type: "bit", nullable: false),
                    BaseAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DbConnectionString = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Projects", x => x.Id);
                });

            // All authentication kinds share one table. AuthenticationType holds the kind as an
            // integer, and every kind-specific column, including OAuth ones such as GrantType and
            // ClientSecret, is nullable so that rows of other kinds leave it empty.
            migrationBuilder.CreateTable(
                name: "AuthenticationProfiles",
                schema: "ERS",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ProjectId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AuthenticationType = table.Column<int>(type: "int", nullable: false),
                    Username = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Password = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    EncryptionKey = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    TokenEndpoint = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    AppVersion = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    AppCode = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Environment = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    GrantType = table.Column<int>(type: "int", nullable: true),
                    OAuthClientAuthenticationType = table.Column<int>(type: "int", nullable: true),
                    AuthorizationEndpoint = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ClientId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ClientSecret = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RedirectPath = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Scope = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AuthenticationProfiles", x => x.Id);
                    // Cascade: deleting a project deletes its authentication profile with it.
                    table.ForeignKey(
                        name: "FK_AuthenticationProfiles_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalSchema: "ERS",
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // The defaults apply to rows inserted without these columns: SourceType 0, a comma as
            // the CSV delimiter, RefreshStrategy 0 and a limit of 20000, which is the batch size
            // ProjectRunner splits its writes into. FileDataSourceId is nullable and has no
            // foreign key, and Name is nvarchar(450) so that it can be part of
            // UX_Jobs_ProjectId_Name.
            migrationBuilder.CreateTable(
                name: "Jobs",
                schema: "ERS",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ProjectId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(450)", nullable: false, collation: "SQL_Latin1_General_CP1_CI_AS"),
                    Enabled = table.Column<bool>(type: "bit", nullable: false),
                    SourceType = table.Column<int>(type: "int", nullable: false, defaultValue: 0),
                    ApiPath = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    FileDataSourceId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    FilePath = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    CsvColumnDelimiter = table.Column<string>(type: "nvarchar(max)", nullable: true, defaultValue: ","),
                    PagingStrategy = table.Column<int>(type: "int", nullable: false),
                    RequestPageQueryParameter = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RequestOffsetQueryParameter = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ResponseOffsetTokenProperty = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ResponseValuesProperty = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ResponseNextPageLinkProperty = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ResponseItemIdProperty = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RefreshStrategy = table.Column<int>(type: "int", nullable: false, defaultValue: 0),
                    RefreshQueryParameter = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RefreshDeltaResponseProperty = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RefreshTimestampFormat = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SqlBulkCopyLimit = table.Column<int>(type: "int", nullable: false, defaultValue: 20000),
                    TableName = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Jobs", x => x.Id);
                    // Deleting a project cascades to its jobs, and from each job to its mappings,
                    // query parameters and headers, so one DELETE on Projects clears the whole
                    // tree.
                    table.ForeignKey(
                        name: "FK_Jobs_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalSchema: "ERS",
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Headers sent with every request of a project's jobs. Name uses the case-insensitive
            // collation, in line with HTTP header names, and nothing prevents the same name from
            // appearing twice.
            migrationBuilder.CreateTable(
                name: "ProjectRequestHeaders",
                schema: "ERS",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ProjectId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: false, collation: "SQL_Latin1_General_CP1_CI_AS"),
                    Value = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Enabled = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    // Like the project's other children, these rows go with their project on
                    // delete.
                    table.PrimaryKey("PK_ProjectRequestHeaders", x => x.Id);
                    table.ForeignKey(
                        name: "FK_ProjectRequestHeaders_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalSchema: "ERS",
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // StartAtHour and StartAtMinute are plain ints: the table does not limit them to 0–23
            // and 0–59, so any range check has to happen before saving.
            migrationBuilder.CreateTable(
                name: "Schedules",
                schema: "ERS",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ProjectId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Enabled = table.Column<bool>(type: "bit", nullable: false),
                    Type = table.Column<int>(type: "int", nullable: false),
                    StartAtHour = table.Column<int>(type: "int", nullable: false),
                    StartAtMinute = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Schedules", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Schedules_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalSchema: "ERS",
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // One row maps one item property to one column of the job's destination table.
            // ColumnName and DataType are required because ProjectRunner writes both into its
            // CREATE TABLE; Constraints may be null and then adds empty text there.
            migrationBuilder.CreateTable(
                name: "ItemPropertyColumnMappings",
                schema: "ERS",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    JobId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ItemProperty = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    ColumnName = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    DataType = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    Constraints = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ItemPropertyColumnMappings", x => x.Id);
                    // Mappings depend on their job through JobId and are deleted with it.
                    table.ForeignKey(
                        name: "FK_ItemPropertyColumnMappings_Jobs_JobId",
                        column: x => x.JobId,
                        principalSchema: "ERS",
                        principalTable: "Jobs",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Query parameters of a job, each with its own Enabled flag so that it can be switched
            // off without being deleted; ProjectRunner sends only the enabled ones.
            migrationBuilder.CreateTable(
                name: "JobQueryParameters",
                schema: "ERS",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    JobId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: false, collation: "SQL_Latin1_General_CP1_CI_AS"),
                    Value = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Enabled = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_JobQueryParameters", x => x.Id);
                    table.ForeignKey(
                        name: "FK_JobQueryParameters_Jobs_JobId",
                        column: x => x.JobId,
                        principalSchema: "ERS",
                        principalTable: "Jobs",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Job-level headers, shaped like ProjectRequestHeaders; ProjectRunner sends a
            // project's enabled headers first and then the job's.
            migrationBuilder.CreateTable(
                name: "JobRequestHeaders",
                schema: "ERS",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    JobId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: false, collation: "SQL_Latin1_General_CP1_CI_AS"),
                    Value = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Enabled = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_JobRequestHeaders", x => x.Id);
                    table.ForeignKey(
                        name: "FK_JobRequestHeaders_Jobs_JobId",
                        column: x => x.JobId,
                        principalSchema: "ERS",
                        principalTable: "Jobs",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Unique on ProjectId: a project has at most one authentication profile, and a second
            // row for the same project is rejected.
            migrationBuilder.CreateIndex(
                name: "IX_AuthenticationProfiles_ProjectId",
                schema: "ERS",
                table: "AuthenticationProfiles",
                column: "ProjectId",
                unique: true);

            // Non-unique indexes on each foreign key column, so finding the children of one job or
            // one project does not scan the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_ItemPropertyColumnMappings_JobId",
                schema: "ERS",
                table: "ItemPropertyColumnMappings",
                column: "JobId");

            migrationBuilder.CreateIndex(
                name: "IX_JobQueryParameters_JobId",
                schema: "ERS",
                table: "JobQueryParameters",
                column: "JobId");

            migrationBuilder.CreateIndex(
                name: "IX_JobRequestHeaders_JobId",
                schema: "ERS",
                table: "JobRequestHeaders",
                column: "JobId");

            // Job names are unique within a project and, because of the collation, regardless of
            // case; two different projects may still each have a job with the same name.
            migrationBuilder.CreateIndex(
                name: "UX_Jobs_ProjectId_Name",
                schema: "ERS",
                table: "Jobs",
                columns: new[] { "ProjectId", "Name" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_ProjectRequestHeaders_ProjectId",
                schema: "ERS",
                table: "ProjectRequestHeaders",
                column: "ProjectId");

            // Project names are unique across the whole database, with letter case ignored.
            migrationBuilder.CreateIndex(
                name: "UX_Projects_Name",
                schema: "ERS",
                table: "Projects",
                column: "Name",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_Schedules_ProjectId",
                schema: "ERS",
                table: "Schedules",
                column: "ProjectId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops dependent tables before the ones they reference: the children of Jobs and
            // Projects go first, then Jobs, and Projects last, because dropping a table while a
            // foreign key still points at it fails.
            migrationBuilder.DropTable(
                name: "AuthenticationProfiles",
                schema: "ERS");

            // ConnectionProfiles, ContinuationPoints and OAuthAccessTokens have no foreign keys in
            // either direction, so where they fall in this order does not matter.
            migrationBuilder.DropTable(
                name: "ConnectionProfiles",
                schema: "ERS");

            migrationBuilder.DropTable(
                name: "ContinuationPoints",
                schema: "ERS");

            migrationBuilder.DropTable(
                name: "ItemPropertyColumnMappings",
                schema: "ERS");

            migrationBuilder.DropTable(
                name: "JobQueryParameters",
                schema: "ERS");

            migrationBuilder.DropTable(
                name: "JobRequestHeaders",
                schema: "ERS");

            migrationBuilder.DropTable(
                name: "OAuthAccessTokens",
                schema: "ERS");

            migrationBuilder.DropTable(
                name: "ProjectRequestHeaders",
                schema: "ERS");

            migrationBuilder.DropTable(
                name: "Schedules",
                schema: "ERS");

            // Jobs goes only after ItemPropertyColumnMappings, JobQueryParameters and
            // JobRequestHeaders, whose foreign keys point at it.
            migrationBuilder.DropTable(
                name: "Jobs",
                schema: "ERS");

            // Projects goes last, because AuthenticationProfiles, ProjectRequestHeaders, Schedules
            // and Jobs all referenced it.
            migrationBuilder.DropTable(
                name: "Projects",
                schema: "ERS");
        }
    }
}
