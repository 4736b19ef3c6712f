/*
 * Lets the EF Core design-time tools build an AppDbContext against a fixed LocalDB database,
 * without the application's own configuration.
 */
using Microsoft.EntityFrameworkCore.Design;

namespace PriraTor.RestSync.Persistence.SqlServer;

class DesignTimeDbContextFactory : IDesignTimeDbContextFactory<AppDbContext>
{
    public AppDbContext CreateDbContext(string[] args)
    {
        var options = new AppDbContextOptions
        {
            ConnectionString = "Data Source=(LocalDb)\\MSSQLLocalDB;Initial Catalog=PriraTorSync"
        };

        return new AppDbContext(options);
    }
}
