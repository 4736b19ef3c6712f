using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.IO;

namespace PriraTor.AuthorityServer.Persistence.SqlServer
{
    // This design-time factory allows EF Core design-time services to resolve an
    // instance of the 'ApplicationDbContext' class. Implementing this class enables
    // design-time services for context types that do not have a public default
    // constructor. 
    internal class ApplicationDbContextDesignTimeFactory : IDesignTimeDbContextFactory<ApplicationDbContext>
    {
        /// <summary>
        /// Called only by the EF tooling; any existing file at the temp path is deleted first, so
        /// each design-time run starts from an empty catalog.
        /// </summary>
        public ApplicationDbContext CreateDbContext(string[] args)
        {
			// Using SQL Server
			// Connection strings will need to be updated as required
			var tempDbPath = Path.Combine(AppContext.BaseDirectory, "tempdb.sqlserver");
			if (File.Exists(tempDbPath))
				File.Delete(tempDbPath);
			// The catalog name is the full file path, which ties the LocalDB database to the build
			// output folder.
			var connectionString = "Server=(LocalDB)\\MSSQLLocalDB;Integrated Security=true;Initial Catalog=" + tempDbPath + ";";
			return new ApplicationDbContext(NullLoggerFactory.Instance, connectionString);
		}
    }
}
