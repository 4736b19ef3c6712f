/*
 * Holds one settable, nullable connection string for the SQL Server read model.
 */
namespace PriraTor.WebApps.Indexing.ReadModel.SqlServer
{
    public class SqlServerOptions
    {
        /// <summary>
        /// Null until a value is assigned.
        /// </summary>
        public string? ConnectionString { get; set; }
    }
}
