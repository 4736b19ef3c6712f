/*
 * Reverses this migration by dropping 28 tables when the database is rolled back. Entity Framework
 * Core's MigrationBuilder turns each DropTable call into a DROP TABLE statement, and the
 * statements run in the order they are written. The order therefore matters: a table that another
 * table's foreign key points at cannot be dropped until that other table is gone.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using PriraTor.AuthorityServer.Persistence.SqlServer;

#nullable disable

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Migrations
{
    public partial class InitialCreate : Migration
    {
        /// <summary>
        /// Called by the migrations tooling when the database is rolled back past this migration.
        /// The method holds only DropTable calls, so any data in these tables is lost. If a table
        /// is added to or removed from the schema, add or remove its DropTable call here and keep
        /// it in the right place in the order.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "AspNetRoleClaims");

            migrationBuilder.DropTable(
                name: "AspNetUserClaims");

            migrationBuilder.DropTable(
                name: "AspNetUserLogins");

            migrationBuilder.DropTable(
                name: "AspNetUserRoles");

            migrationBuilder.DropTable(
                name: "AspNetUserTokens");

            migrationBuilder.DropTable(
                name: "BackupRuns");

            migrationBuilder.DropTable(
                name: "Backups");

            migrationBuilder.DropTable(
                name: "DiscoveryProfiles");

            migrationBuilder.DropTable(
                name: "GridInputDocuments");

            migrationBuilder.DropTable(
                name: "GridOutputDocuments");

            migrationBuilder.DropTable(
                name: "IDCounters");

            migrationBuilder.DropTable(
                name: "IDCounterTypes");

            migrationBuilder.DropTable(
                name: "LicenseClients");

            migrationBuilder.DropTable(
                name: "LicenseFiles");

            migrationBuilder.DropTable(
                name: "LicenseOnHoldMachines");

            migrationBuilder.DropTable(
                name: "LicensePoolMachines");

            migrationBuilder.DropTable(
                name: "LicensePools");

            migrationBuilder.DropTable(
                name: "LicenseRequestLogs");

            migrationBuilder.DropTable(
                name: "LookupTables");

            migrationBuilder.DropTable(
                name: "ResourceLocks");

            migrationBuilder.DropTable(
                name: "ThroughputQuotaAlerts");

            migrationBuilder.DropTable(
                name: "TimedResetIDCounters");

            migrationBuilder.DropTable(
                name: "UserSetting");

            // The last five tables follow every other drop. This order must be kept, because SQL
            // Server refuses to drop a table while a foreign key from a table that still exists
            // references it.
            migrationBuilder.DropTable(
                name: "AspNetRoles");

            migrationBuilder.DropTable(
                name: "AspNetUsers");

            migrationBuilder.DropTable(
                name: "DiscoveryProfileSets");

            migrationBuilder.DropTable(
                name: "GridProfiles");

            migrationBuilder.DropTable(
                name: "ThroughputCounters");
        }
    }
}
