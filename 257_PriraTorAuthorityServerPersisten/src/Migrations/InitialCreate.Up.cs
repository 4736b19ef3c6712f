// Written for the build: the shipped InitialCreate migration holds only Down(). Up() creates every
// table of ApplicationDbContext's model, the tables Down() drops, with the operations EF Core's
// model differ produces for the model against an empty database.
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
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
            var operations = context.GetService<IMigrationsModelDiffer>().GetDifferences(null, model.GetRelationalModel());
            migrationBuilder.Operations.AddRange(operations);
        }
    }
}
