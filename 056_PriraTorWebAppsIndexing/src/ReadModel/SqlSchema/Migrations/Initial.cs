using Microsoft.EntityFrameworkCore.Migrations;
using NodaTime;

#nullable disable

namespace PriraTor.WebApps.Indexing.ReadModel.SqlSchema.Migrations
{
    public partial class Initial : Migration
    {
    }
}
