using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PriraTor.WebApps.Administration.Storage.Migrations.SqlSchema
{
    /// <inheritdoc />
    [DbContext(typeof(SqlSchemaStorageContext))]
    [Migration("20240818054520_Initial")]
    public partial class Initial : Migration
    {
    }
}
