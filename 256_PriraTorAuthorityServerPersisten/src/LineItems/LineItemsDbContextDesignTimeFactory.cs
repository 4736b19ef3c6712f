/*
 * Lets the EF Core design-time tools build a LineItemsDbContext without the app's host. It points
 * the context at LineItems.sqlite, a relative path resolved against the tools' working directory,
 * and passes a logger factory with no providers, so nothing is logged.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Sqlite.Design.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.Extensions.Logging;

using PriraTor.AuthorityServer.Persistence.Sqlite.LineItems;
namespace PriraTor.AuthorityServer.Persistence.Sqlite.LineItems
{
    internal class LineItemsDbContextDesignTimeFactory : IDesignTimeDbContextFactory<LineItemsDbContext>
    {
        public LineItemsDbContext CreateDbContext(string[] args)
        {
            return new LineItemsDbContext("LineItems.sqlite", new LoggerFactory());
        }
    }
}
