/*
 * EF Core migration that changes the ID column of [$$Tables] from a long to an int key with SQLite
 * AUTOINCREMENT, and reverses that change on Down.
 */
using PriraTor.AuthorityServer.Persistence.Sqlite.Tables;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Sqlite.Design.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Tables.Migrations
{
    /// <inheritdoc />
    public partial class AutoIncrementIds : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The SQLite provider cannot alter a column in place, so it carries out this change by
            // rebuilding the table. With AUTOINCREMENT, SQLite does not reuse the IDs of deleted
            // rows.
            migrationBuilder.AlterColumn<int>(
                name: "ID",
                table: "$$Tables",
                type: "INTEGER",
                nullable: false,
                oldClrType: typeof(long),
                oldType: "INTEGER")
                .Annotation("Sqlite:Autoincrement", true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Restores the long CLR type and drops the autoincrement annotation, matching the
            // model recorded by InitialCreate.
            migrationBuilder.AlterColumn<long>(
                name: "ID",
                table: "$$Tables",
                type: "INTEGER",
                nullable: false,
                oldClrType: typeof(int),
                oldType: "INTEGER")
                .OldAnnotation("Sqlite:Autoincrement", true);
        }
    }
}
