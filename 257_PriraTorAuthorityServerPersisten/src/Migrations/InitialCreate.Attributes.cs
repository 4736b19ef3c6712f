using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Migrations
{
	/// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20221213225747_InitialCreate")]
    public partial class InitialCreate : Migration
    {
       
    }
}
