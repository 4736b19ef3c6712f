/*
 * Entity Framework Core context that connects to a SQLite database file for indexing
 * notifications, alongside a small settings shape holding an enabled flag and an age threshold.
 */
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Administration.Infrastructure.Models;

namespace PriraTor.WebApps.Indexing.Notifications
{
    public class IndexingNotificationContext : DbContext
    {
        private readonly SettingsModel _settings;

        public IndexingNotificationContext(SettingsModel settings)
        {
            _settings = settings;
        }


        protected override void OnConfiguring(DbContextOptionsBuilder builder)
        {
            // Relative path, so SQLite resolves the file against the process's current working
            // directory.
            var source = "Data Source=_internal/indexing/notifications.db3";
            builder.UseSqlite(source);
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
        }
    }

    class NotificationContext
    {
        public bool Enabled { get; set; }
        public double OlderThan { get; set; }
    }
}
