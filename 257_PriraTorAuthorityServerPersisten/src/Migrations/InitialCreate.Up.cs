// Written for the build: the shipped InitialCreate migration holds only Down(). Up() creates every
// table of ApplicationDbContext's model, the tables Down() drops, with the operations EF Core's
// model differ produces for the model against an empty database (seed rows included).
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.Extensions.Logging.Abstractions;

#nullable disable

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Migrations
{
    public partial class InitialCreate
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            using var context = new ApplicationDbContext(NullLoggerFactory.Instance, "Server=.;Database=model");
            var model = context.GetService<IDesignTimeModel>().Model;
            var relational_model = model.GetRelationalModel();
            var operations = context.GetService<IMigrationsModelDiffer>().GetDifferences(null, relational_model);

            // Seed rows carry their column types, since this migration has no target model to
            // look them up in.
            foreach (var insert in operations.OfType<InsertDataOperation>())
            {
                var table = relational_model.FindTable(insert.Table, insert.Schema);
                insert.ColumnTypes = insert.Columns.Select(column => table.FindColumn(column).StoreType).ToArray();
            }
            migrationBuilder.Operations.AddRange(operations);
        }
    }
}
