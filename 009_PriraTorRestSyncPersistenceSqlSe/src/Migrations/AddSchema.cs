using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PriraTor.RestSync.Persistence.SqlServer.Migrations
{
    /// <inheritdoc />
    public partial class AddSchema : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
