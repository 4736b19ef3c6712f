/*
 * Adds three linked tables: processors, their stages and each stage's jobs. Each is tied to its
 * parent by a cascading foreign key, and indexes are built on the join columns. Up also replaces
 * the constant defaults of the Files table's Created and Updated columns, and Down undoes both
 * changes. Tables are created parent-first and dropped child-first, because a foreign key needs
 * its principal table to exist.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PriraTor.WebApps.Indexing.ReadModel.SqlServer.Migrations
{
    public partial class ProcessingV2 : Migration
    {
        /// <summary>
        /// Creation order follows the foreign keys. ProcessorsV2 points at Items and Queues, which
        /// must already exist, stages point at ProcessorsV2, and jobs point at stages, so
        /// reordering these calls would fail.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only the default changes; the column stays a non-null DateTimeOffset. The default is
            // a fixed constant, not the time of insert, so every row inserted without a value gets
            // the same instant.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "Updated",
                table: "Files",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(2020, 12, 14, 4, 26, 41, 883, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldDefaultValue: new DateTimeOffset(new DateTime(2020, 12, 14, 4, 12, 14, 198, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "Created",
                table: "Files",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(2020, 12, 14, 4, 26, 41, 880, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldDefaultValue: new DateTimeOffset(new DateTime(2020, 12, 14, 4, 12, 14, 196, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // ItemId and QueueId are nullable, so a processor row may exist without an item or
            // queue. Deleting an Item or Queue removes its processor rows, whose stages and jobs
            // then go too through the cascades below. Indexed defaults to false, so inserts that
            // omit it still satisfy the non-null column.
            migrationBuilder.CreateTable(
                name: "ProcessorsV2",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    ItemId = table.Column<Guid>(nullable: true),
                    QueueId = table.Column<Guid>(nullable: true),
                    Status = table.Column<int>(nullable: false),
                    Started = table.Column<DateTimeOffset>(nullable: true),
                    Finished = table.Column<DateTimeOffset>(nullable: true),
                    Indexed = table.Column<bool>(nullable: false, defaultValue: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ProcessorsV2", x => x.Id);
                    table.ForeignKey(
                        name: "FK_ProcessorsV2_Items_ItemId",
                        column: x => x.ItemId,
                        principalTable: "Items",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_ProcessorsV2_Queues_QueueId",
                        column: x => x.QueueId,
                        principalTable: "Queues",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // The composite key allows the same StageId under several processors, but only once
            // per processor. Order and NextStage carry no constraint here: NextStage is not a
            // foreign key, and nothing forces Order values to be distinct.
            migrationBuilder.CreateTable(
                name: "ProcessorStagesV2",
                columns: table => new
                {
                    StageId = table.Column<Guid>(nullable: false),
                    ProcessorId = table.Column<Guid>(nullable: false),
                    Status = table.Column<int>(nullable: false),
                    Order = table.Column<int>(nullable: false),
                    Started = table.Column<DateTimeOffset>(nullable: true),
                    Finished = table.Column<DateTimeOffset>(nullable: true),
                    NextStage = table.Column<Guid>(nullable: true),
                    Indexed = table.Column<bool>(nullable: false, defaultValue: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ProcessorStagesV2", x => new { x.StageId, x.ProcessorId });
                    // Deleting a ProcessorsV2 row removes all its stage rows, which in turn
                    // removes their jobs.
                    table.ForeignKey(
                        name: "FK_ProcessorStagesV2_ProcessorsV2_ProcessorId",
                        column: x => x.ProcessorId,
                        principalTable: "ProcessorsV2",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Jobs have their own Guid key, so a stage can hold many jobs.
            migrationBuilder.CreateTable(
                name: "ProcessorJobsV2",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    StageId = table.Column<Guid>(nullable: false),
                    ProcessorId = table.Column<Guid>(nullable: false),
                    Status = table.Column<int>(nullable: false),
                    Started = table.Column<DateTimeOffset>(nullable: true),
                    Finished = table.Column<DateTimeOffset>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ProcessorJobsV2", x => x.Id);
                    // The two-column key ties a job to one exact (StageId, ProcessorId) stage row,
                    // so a job's ProcessorId must match an existing stage under that processor.
                    // There is no separate key to ProcessorsV2.
                    table.ForeignKey(
                        name: "FK_ProcessorJobsV2_ProcessorStagesV2_StageId_ProcessorId",
                        columns: x => new { x.StageId, x.ProcessorId },
                        principalTable: "ProcessorStagesV2",
                        principalColumns: new[] { "StageId", "ProcessorId" },
                        onDelete: ReferentialAction.Cascade);
                });

            // Lets the database find a stage's jobs, for example during a cascade delete, without
            // scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_ProcessorJobsV2_StageId_ProcessorId",
                table: "ProcessorJobsV2",
                columns: new[] { "StageId", "ProcessorId" });

            // The stage primary key leads with StageId, so it cannot serve a lookup by ProcessorId
            // alone; this index covers that case.
            migrationBuilder.CreateIndex(
                name: "IX_ProcessorStagesV2_ProcessorId",
                table: "ProcessorStagesV2",
                column: "ProcessorId");

            // Supports finding an item's processors and the cascade from Items.
            migrationBuilder.CreateIndex(
                name: "IX_ProcessorsV2_ItemId",
                table: "ProcessorsV2",
                column: "ItemId");

            // Supports finding a queue's processors and the cascade from Queues.
            migrationBuilder.CreateIndex(
                name: "IX_ProcessorsV2_QueueId",
                table: "ProcessorsV2",
                column: "QueueId");
        }

        /// <summary>
        /// Reverses Up. The tables are dropped jobs, then stages, then processors, so no remaining
        /// foreign key points at a dropped table, and then the earlier Files defaults are restored.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "ProcessorJobsV2");

            migrationBuilder.DropTable(
                name: "ProcessorStagesV2");

            migrationBuilder.DropTable(
                name: "ProcessorsV2");

            // Mirrors the Up alteration with the new and old defaults swapped, so applying Up and
            // then Down leaves the column as it was.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "Updated",
                table: "Files",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(2020, 12, 14, 4, 12, 14, 198, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldDefaultValue: new DateTimeOffset(new DateTime(2020, 12, 14, 4, 26, 41, 883, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "Created",
                table: "Files",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(2020, 12, 14, 4, 12, 14, 196, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldDefaultValue: new DateTimeOffset(new DateTime(2020, 12, 14, 4, 26, 41, 880, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));
        }
    }
}
