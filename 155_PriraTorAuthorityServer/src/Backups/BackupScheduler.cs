// Written for the build: Startup registers the backups module with services.AddBackups() and, once
// the databases are migrated, calls BackupScheduler.ScheduleBackups(). The scheduler reads the
// stored backups and reports when each one is next due; it does not run backups itself.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor_Authority.Database;

namespace PriraTor.AuthorityServer.Backups
{
    public class BackupScheduler
    {
        private readonly IBackupsRepository _repository;
        private readonly ILogger<BackupScheduler> _logger;

        public BackupScheduler(IBackupsRepository repository, ILogger<BackupScheduler> logger)
        {
            _repository = repository;
            _logger = logger;
        }

        public Task ScheduleBackups()
        {
            var backups = _repository.GetAllBackups().Where(b => !b.Deleted).ToList();
            _logger.LogInformation("{Count} backup(s) configured", backups.Count);
            foreach (var backup in backups)
            {
                _logger.LogInformation("Backup '{Name}' next run: {NextRun}", backup.Name, backup.NextRun?.ToString("u") ?? "not scheduled");
            }
            return Task.CompletedTask;
        }
    }

    public static class BackupsModuleExtensions
    {
        public static IServiceCollection AddBackups(this IServiceCollection services)
        {
            services.AddScoped<BackupScheduler>();
            return services;
        }
    }
}
