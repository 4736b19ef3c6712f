/*
 * EF Core context for the line-items SQLite database, exposing grid profiles and input and output
 * documents. The constructor only stores the path, a connection string built from it and a logger
 * factory. OnConfiguring applies these when the context is first used, and OnModelCreating applies
 * the three entity configurations.
 */
using System.Reflection;
using PriraTor.AuthorityServer.LineItems.Entities;
using PriraTor.AuthorityServer.Persistence.Sqlite.LineItems.Configurations;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.LineItems
{
    public class LineItemsDbContext : DbContext
    {
        public string DatabasePath { get; }
        public string ConnectionString { get; }

        private ILoggerFactory LoggerFactory { get; }

        public DbSet<GridProfile> GridProfiles { get; set; }
        public DbSet<InputDocument> InputDocuments { get; set; }
        public DbSet<OutputDocument> OutputDocuments { get; set; }

        public LineItemsDbContext(string database_path, ILoggerFactory logger_factory)
        {
            DatabasePath = database_path;
            // For example, a path of data/items.sqlite gives "Data Source=data/items.sqlite;".
            ConnectionString = "Data Source=" + database_path + ";";
            LoggerFactory = logger_factory;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseLoggerFactory(LoggerFactory);
            
            optionsBuilder.UseSqlite(ConnectionString, options =>
            {
                // Migrations for this context are read from the assembly that contains this code.
                options.MigrationsAssembly(Assembly.GetExecutingAssembly().FullName);
            });

            // Queries return untracked entities by default, so changes made to loaded objects are
            // not saved unless those objects are attached or updated explicitly.
            optionsBuilder.UseQueryTrackingBehavior(QueryTrackingBehavior.NoTracking);
        }

        protected override void OnModelCreating(ModelBuilder model_builder)
        {
            new GridProfileEntityTypeConfiguration().Configure(model_builder.Entity<GridProfile>());
            new InputDocumentEntityTypeConfiguration().Configure(model_builder.Entity<InputDocument>());
            new OutputDocumentEntityTypeConfiguration().Configure(model_builder.Entity<OutputDocument>());
        }
    }
}
