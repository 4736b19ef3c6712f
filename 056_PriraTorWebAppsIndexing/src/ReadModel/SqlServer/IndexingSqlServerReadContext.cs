using PriraTor.WebApps.Indexing.ReadModel.SqlSchema;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Indexing.ReadModel.SqlServer
{
    /// <summary>
    /// The read model on SQL Server, as its migrations build it: the same tables as the schema-bound
    /// store, in the database's default schema.
    /// </summary>
    public class IndexingSqlServerReadContext : IndexingSqlSchemaReadContext
    {
        public IndexingSqlServerReadContext(DbContextOptions options) : base(options)
        {
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            base.OnModelCreating(builder);
            builder.HasDefaultSchema(null);
        }
    }
}
