using PriraTor.WebApps.Indexing.ReadModel.SqlSchema;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using NodaTime;

#nullable disable

namespace PriraTor.WebApps.Indexing.ReadModel.SqlSchema.Migrations
{
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_PreProcessors_Items_ItemId",
                schema: "IndexingRead",
                table: "PreProcessors");

            migrationBuilder.DropForeignKey(
                name: "FK_PreProcessorJobs_PreProcessorStages_StageId_ProcessorId",
                schema: "IndexingRead",
                table: "PreProcessorJobs");

            migrationBuilder.DropTable(
                name: "Claims",
                schema: "IndexingRead");

            migrationBuilder.DropTable(
                name: "Files",
                schema: "IndexingRead");

            migrationBuilder.DropTable(
                name: "ListItems",
                schema: "IndexingRead");

            migrationBuilder.DropTable(
                name: "MetadataValue",
                schema: "IndexingRead");

            migrationBuilder.DropTable(
                name: "Notes",
                schema: "IndexingRead");

            migrationBuilder.DropTable(
                name: "ProcessorJobsV2",
                schema: "IndexingRead");

            migrationBuilder.DropTable(
                name: "ProcessorStageDto",
                schema: "IndexingRead");

            migrationBuilder.DropTable(
                name: "ProcessorStagesV2",
                schema: "IndexingRead");

            migrationBuilder.DropTable(
                name: "Processors",
                schema: "IndexingRead");

            migrationBuilder.DropTable(
                name: "ProcessorsV2",
                schema: "IndexingRead");

            migrationBuilder.DropTable(
                name: "Items",
                schema: "IndexingRead");

            migrationBuilder.DropTable(
                name: "Queues",
                schema: "IndexingRead");

            migrationBuilder.DropTable(
                name: "PreProcessorStages",
                schema: "IndexingRead");

            migrationBuilder.DropTable(
                name: "PreProcessors",
                schema: "IndexingRead");

            migrationBuilder.DropTable(
                name: "PreProcessorJobs",
                schema: "IndexingRead");
        }
    }
}
