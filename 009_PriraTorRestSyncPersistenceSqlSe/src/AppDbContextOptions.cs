/*
 * Holds the SQL Server connection string that AppDbContext uses.
 */
namespace PriraTor.RestSync.Persistence.SqlServer;

public class AppDbContextOptions
{
    public string ConnectionString { get; set; }
}
