/*
 * Adds a Notes table to the SQL Server read model, with each note tied by ItemId to a row in
 * Items, and removes it again on rollback. Up creates the table, its primary key, a cascading
 * foreign key and two indexes. Down drops the table, which also drops those indexes and
 * constraints.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PriraTor.WebApps.Indexing.ReadModel.SqlServer.Migrations
{
    public partial class ItemNote : Migration
    {
        protected override void Up (MigrationBuilder migrationBuilder)
        {
            // Only the string columns accept null. The Guid, int, bool and DateTimeOffset columns
            // are required, as in the NoteDto model.
            migrationBuilder.CreateTable (
                name: "Notes",
                columns: table => new
                {
                    Id = table.Column<Guid> (nullable: false),
                    Icon = table.Column<string> (nullable: true),
                    ItemId = table.Column<Guid> (nullable: false),
                    Message = table.Column<string> (nullable: true),
                    Metadata = table.Column<string> (nullable: true),
                    Priority = table.Column<int> (nullable: false),
                    Removed = table.Column<bool> (nullable: false),
                    Sticky = table.Column<bool> (nullable: false),
                    Timestamp = table.Column<DateTimeOffset> (nullable: false),
                    Title = table.Column<string> (nullable: true),
                    Type = table.Column<string> (nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey ("PK_Notes", x => x.Id);
                    // With cascade, deleting an Items row also deletes its notes. Items must
                    // already exist when this runs.
                    table.ForeignKey (
                        name: "FK_Notes_Items_ItemId",
                        column: x => x.ItemId,
                        principalTable: "Items",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex (
                name: "IX_Notes_ItemId",
                table: "Notes",
                column: "ItemId");

            // ItemId is the leading column, so this index supports lookups on ItemId alone or on
            // ItemId together with Removed.
            migrationBuilder.CreateIndex (
                name: "IX_Notes_ItemId_Removed",
                table: "Notes",
                columns: new [] { "ItemId", "Removed" });
        }

        protected override void Down (MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable (
                name: "Notes");
        }
    }
}
