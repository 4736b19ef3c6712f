// Written for the build: the file-management database on SQL Server (default schema), as the web app
// registers it (089 FilesModule).
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.FileManagement.Database.SqlServer;

public class SqlServerFileStorageContext : FileStorageContext
{
    public SqlServerFileStorageContext(DbContextOptions options) : base(options)
    {
    }
}
