/*
 * Creates the PreProcessorStages table in the IndexingRead schema, pairing stage ids with
 * processor ids. The pair forms the key, and the processor side references PreProcessors.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PriraTor.WebApps.Indexing.ReadModel.SqlSchema.Migrations
{
    /// <inheritdoc />
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "PreProcessorStages",
                schema: "IndexingRead",
                columns: table => new
                {
                    StageId = table.Column<int>(type: "int", nullable: false),
                    ProcessorId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key lets one stage list several processors, and one processor
                    // serve several stages, but each stage-processor pair is stored at most once.
                    table.PrimaryKey("PK_PreProcessorStages", x => new { x.StageId, x.ProcessorId });
                    // Deleting a PreProcessors row also deletes its pairings. StageId has no
                    // foreign key here, so stage ids are not checked against any table.
                    table.ForeignKey(
                        name: "FK_PreProcessorStages_PreProcessors_ProcessorId",
                        column: x => x.ProcessorId,
                        principalSchema: "IndexingRead",
                        principalTable: "PreProcessors",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });
        }
    }
}
