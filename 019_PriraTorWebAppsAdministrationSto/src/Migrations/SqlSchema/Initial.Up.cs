/*
 * Builds the initial storage schema. One schema is ensured first, and every table is then created
 * inside it with its columns, primary key and any foreign keys. The profile table comes first
 * because the three profile child tables, and its own manager column, reference it. The remaining
 * tables stand alone, with no foreign keys to any other table. Most keys are Guids supplied on
 * insert; the one database-generated key belongs to the access-key table. Timestamps appear in
 * three forms: nvarchar(48) text, unbounded text and datetime2.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PriraTor.WebApps.Administration.Storage.Migrations.SqlSchema
{
    public partial class Initial
    {
        /// <summary>
        /// Creates every StorageContext table in the "StorageContext" schema; Down drops them again.
        /// DateTimeOffset values are stored as text, as StorageContext converts them.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Created only if absent. Every table and every principalSchema below names the schema
            // explicitly, since leaving it out would place the table or the reference in the
            // database's default schema.
            migrationBuilder.EnsureSchema(name: "StorageContext");


            // Profiles must exist before the child tables whose foreign keys point at its Id. It
            // must also exist before its own manager key can be added.
            migrationBuilder.CreateTable(
                name: "Profiles",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    IdentityId = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    GivenName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Surname = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DisplayName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Email = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Manager = table.Column<string>(type: "nvarchar(450)", nullable: true),
                    Homepage = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DigestTime = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IntrayTime = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IntrayDays = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Created = table.Column<string>(type: "nvarchar(48)", nullable: false),
                    LastActive = table.Column<string>(type: "nvarchar(48)", nullable: false),
                },
                constraints: table =>
                {
                    // Id is the primary key, so the child tables reference Id, while the manager
                    // link uses IdentityId.
                    table.PrimaryKey("PK_Profiles", x => x.Id);
                    // IdentityId and Manager are nvarchar(450) rather than max because SQL Server
                    // cannot use an nvarchar(max) column in a key or index; 450 characters is 900
                    // bytes, the index key limit. This unique constraint also makes IdentityId a
                    // valid target for the next foreign key, since a SQL Server foreign key may
                    // reference only a primary key or unique constraint.
                    table.UniqueConstraint("AK_Profiles_IdentityId", x => x.IdentityId);
                    // Self-reference from Manager to IdentityId. No delete action is given, so it
                    // defaults to no action. Deleting a profile, or changing its IdentityId, fails
                    // while another profile's Manager still holds that value. Manager is nullable,
                    // so a profile with no manager stores null and is not checked.
                    table.ForeignKey(name: "FK_Profiles_Profiles_Manager", column: x => x.Manager, principalSchema: "StorageContext", principalTable: "Profiles", principalColumn: "IdentityId");
                });

            // One row per notification setting of a profile. PageId and NotificationType are free
            // text with no key or uniqueness, so the database allows the same pair twice for one
            // profile.
            migrationBuilder.CreateTable(
                name: "ProfileNotifications",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ProfileId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    PageId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    NotificationType = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Enabled = table.Column<bool>(type: "bit", nullable: false),
                    NotificationFrequency = table.Column<long>(type: "bigint", nullable: true),
                    LastNotified = table.Column<string>(type: "nvarchar(48)", nullable: true),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ProfileNotifications", x => x.Id);
                    // Cascade: deleting a profile deletes its notification rows with it.
                    table.ForeignKey(name: "FK_ProfileNotifications_Profiles_ProfileId", column: x => x.ProfileId, principalSchema: "StorageContext", principalTable: "Profiles", principalColumn: "Id", onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "ProfileDelegatePermissions",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ProfileId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DelegateProfileId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Created = table.Column<string>(type: "nvarchar(48)", nullable: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ProfileDelegatePermissions", x => x.Id);
                    // Only ProfileId has a foreign key, and deleting that profile cascades to its
                    // rows. DelegateProfileId is a plain Guid, so the database neither checks that
                    // it names an existing profile nor removes the row when that profile is
                    // deleted.
                    table.ForeignKey(name: "FK_ProfileDelegatePermissions_Profiles_ProfileId", column: x => x.ProfileId, principalSchema: "StorageContext", principalTable: "Profiles", principalColumn: "Id", onDelete: ReferentialAction.Cascade);
                });

            // DefinedValueId is a plain Guid with no foreign key. Nothing makes ProfileId and
            // DefinedValueId unique together, so the database allows several values for one
            // definition on the same profile.
            migrationBuilder.CreateTable(
                name: "ProfileUserDefinedValues",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ProfileId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DefinedValueId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Key = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Value = table.Column<string>(type: "nvarchar(max)", nullable: true),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ProfileUserDefinedValues", x => x.Id);
                    // Cascade: deleting a profile deletes its user-defined values.
                    table.ForeignKey(name: "FK_ProfileUserDefinedValues_Profiles_ProfileId", column: x => x.ProfileId, principalSchema: "StorageContext", principalTable: "Profiles", principalColumn: "Id", onDelete: ReferentialAction.Cascade);
                });

            // Only Created is a required text timestamp. Scheduled, Started, Completed and
            // RowCount are nullable, so a row can be inserted with Created alone.
            migrationBuilder.CreateTable(
                name: "Reports",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ReportConfigurationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ReportData = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RowCount = table.Column<int>(type: "int", nullable: true),
                    Created = table.Column<string>(type: "nvarchar(48)", nullable: false),
                    Scheduled = table.Column<string>(type: "nvarchar(48)", nullable: true),
                    Started = table.Column<string>(type: "nvarchar(48)", nullable: true),
                    Completed = table.Column<string>(type: "nvarchar(48)", nullable: true),
                },
                constraints: table =>
                {
                    // ReportConfigurationId is required but references no table.
                    table.PrimaryKey("PK_Reports", x => x.Id);
                });

            // Timestamp, ChargeAmount and ProviderTimestamp are unbounded text rather than
            // nvarchar(48), decimal or datetime, so the database applies no format or length check
            // to them. Status is a required int; ProviderResponseCode is a nullable one.
            migrationBuilder.CreateTable(
                name: "Transactions",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    InstanceId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Timestamp = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ChargeAmount = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ChargeCurrency = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ChargeCredit = table.Column<bool>(type: "bit", nullable: false),
                    Status = table.Column<int>(type: "int", nullable: false),
                    ProviderReference = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProviderData = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProviderResponseCode = table.Column<int>(type: "int", nullable: true),
                    ProviderMessage = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProviderTimestamp = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ProviderSuccess = table.Column<bool>(type: "bit", nullable: false),
                    SourceUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SourcePageId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Metadata = table.Column<string>(type: "nvarchar(max)", nullable: true),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Transactions", x => x.Id);
                });

            // Unlike the later quota tables, which use datetime2, Timestamp here is required
            // nvarchar(48) text. PoolId and SubmissionId are plain Guids with no foreign key to
            // FormPools.
            migrationBuilder.CreateTable(
                name: "FormsQuotas",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    PoolId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SubmissionId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Timestamp = table.Column<string>(type: "nvarchar(48)", nullable: false),
                    Units = table.Column<int>(type: "int", nullable: false),
                    PageId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FormsQuotas", x => x.Id);
                });

            // The form, indexing and app-credit pools share one shape: a Guid key, a datetime2
            // Expiry stored without an offset, and an int Quota.
            migrationBuilder.CreateTable(
                name: "FormPools",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Expiry = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Quota = table.Column<int>(type: "int", nullable: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FormPools", x => x.Id);
                });

            // Timestamp is datetime2, so no offset is stored. ProcessorId is free text, and PoolId
            // references no table.
            migrationBuilder.CreateTable(
                name: "IndexingQuotas",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    PoolId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ProcessorId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Timestamp = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Units = table.Column<int>(type: "int", nullable: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_IndexingQuotas", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "IndexingPools",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Expiry = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Quota = table.Column<int>(type: "int", nullable: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_IndexingPools", x => x.Id);
                });

            // This is the only quota table with fractional Units. decimal(18,2) holds up to 16
            // digits before the point and 2 after, so 1.25 is stored exactly. PoolId and EntityId
            // are plain Guids checked against no table.
            migrationBuilder.CreateTable(
                name: "AppCreditQuotas",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    PoolId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    EntityId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Entity = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PageId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Timestamp = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Units = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AppCreditQuotas", x => x.Id);
                });

            // Quota stays an int here even though AppCreditQuotas.Units is a decimal.
            migrationBuilder.CreateTable(
                name: "AppCreditPools",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Expiry = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Quota = table.Column<int>(type: "int", nullable: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AppCreditPools", x => x.Id);
                });

            // Columns are named Pool, User, Device and File rather than with an Id suffix. Pool
            // and Device are required Guids, User and File are nullable text, and Timestamp is
            // required nvarchar(48) text.
            migrationBuilder.CreateTable(
                name: "CaptureQuotas",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Pool = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    User = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Device = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    File = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Units = table.Column<int>(type: "int", nullable: false),
                    Timestamp = table.Column<string>(type: "nvarchar(48)", nullable: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CaptureQuotas", x => x.Id);
                });

            // The only pool with a License Guid and a bigint Quota, so its quota can exceed
            // 2,147,483,647, the int maximum of the other pools.
            migrationBuilder.CreateTable(
                name: "CapturePools",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    License = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Expiry = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Quota = table.Column<long>(type: "bigint", nullable: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CapturePools", x => x.Id);
                });

            // Received is a required text timestamp, Status a required int and Summary optional
            // text.
            migrationBuilder.CreateTable(
                name: "ReceivedMessages",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Received = table.Column<string>(type: "nvarchar(48)", nullable: false),
                    Status = table.Column<int>(type: "int", nullable: false),
                    Summary = table.Column<string>(type: "nvarchar(max)", nullable: true),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ReceivedMessages", x => x.Id);
                });

            // ProfileId is nullable and has no foreign key. A log row can therefore record a
            // username that matches no profile, and the row stays when a profile is deleted.
            // LoginDateTime is required text.
            migrationBuilder.CreateTable(
                name: "UserLoginLogs",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ProfileId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Username = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IpAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UserAgent = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Action = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Status = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    LoginDateTime = table.Column<string>(type: "nvarchar(48)", nullable: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_UserLoginLogs", x => x.Id);
                });

            // Data is unbounded text stored per PageId. PageId is nvarchar(max), so it carries no
            // index.
            migrationBuilder.CreateTable(
                name: "Classifications",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    PageId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Data = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Created = table.Column<string>(type: "nvarchar(48)", nullable: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Classifications", x => x.Id);
                });

            // To and From are T-SQL reserved words. The migration quotes column names, so they
            // work here, but hand-written SQL must bracket them.
            migrationBuilder.CreateTable(
                name: "EmailLogs",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Success = table.Column<bool>(type: "bit", nullable: false),
                    Source = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SourceId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    To = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    CC = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    From = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Subject = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Response = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Created = table.Column<string>(type: "nvarchar(48)", nullable: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_EmailLogs", x => x.Id);
                });

            // The only table whose key the database generates: identity seed 1, step 1, so values
            // start at 1 and rise by 1. An explicit Id cannot be inserted unless IDENTITY_INSERT
            // is on. Created and ExpiresAt are both nullable here.
            migrationBuilder.CreateTable(
                name: "AdminAccessKeys",
                schema: "StorageContext",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false).Annotation("SqlServer:Identity", "1, 1"),
                    AccessKey = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    EntityName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    EntityId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    EntityDisplayName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsActive = table.Column<bool>(type: "bit", nullable: false),
                    CreatedByUser = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    CreatedByUserDisplayName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Created = table.Column<string>(type: "nvarchar(48)", nullable: true),
                    ExpiresAt = table.Column<string>(type: "nvarchar(48)", nullable: true),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AdminAccessKeys", x => x.Id);
                });
        }
    }
}
