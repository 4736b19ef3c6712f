/*
 * Reverses this migration by dropping eighteen tables, all in the StorageContext schema, through
 * Entity Framework Core's MigrationBuilder. The framework calls Down when the database is rolled
 * back past this migration. Each DropTable call queues one operation, and the operations run in
 * the order they are written. Every row in these tables is lost when the tables are dropped.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using PriraTor.WebApps.Administration.Storage;

namespace PriraTor.WebApps.Administration.Storage.Migrations.SqlSchema
{
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The schema argument has to match the schema the table lives in. Without it the
            // provider targets its default schema, and a table of that name may not exist there.
            migrationBuilder.DropTable(
                name: "AppCreditPools",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "AppCreditQuotas",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "CapturePools",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "CaptureQuotas",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "Classifications",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "EmailLogs",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "FormPools",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "FormsQuotas",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "IndexingPools",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "IndexingQuotas",
                schema: "StorageContext");

            // The three tables whose names begin with Profile are dropped here, before the
            // Profiles table itself.
            migrationBuilder.DropTable(
                name: "ProfileDelegatePermissions",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "ProfileNotifications",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "ProfileUserDefinedValues",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "ReceivedMessages",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "Reports",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "Transactions",
                schema: "StorageContext");

            migrationBuilder.DropTable(
                name: "UserLoginLogs",
                schema: "StorageContext");

            // Profiles is dropped last. If any earlier table still held a foreign key to it,
            // dropping Profiles first would be rejected by the database.
            migrationBuilder.DropTable(
                name: "Profiles",
                schema: "StorageContext");
        }
    }
}
