/*
 * Registers a timer action with dependency injection that purges expired locks through the
 * repository. The action is transient, so each resolution gets a fresh instance with the
 * repository injected. Each run calls ClearExpiredLocks synchronously, ignores the returned count
 * and hands back an already completed task.
 */
using PriraTor.AuthorityServer.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.ResourceLocks
{
    public static class ResourceLocksModuleExtensions
    {
        public static IServiceCollection AddResourceLocksModuleServices(this IServiceCollection services, ILogger logger)
        {
            services.AddTransient<ITimerAction, ResourceLockTimerAction>();

            return services;
        }
    }

    class ResourceLockTimerAction : ITimerAction
    {
        readonly Database.IResourceLockRepository _db;

        public string Name { get { return "Resource lock cleanup"; } }

        public ResourceLockTimerAction(Database.IResourceLockRepository db)
        {
            _db = db;
        }

        public System.Threading.Tasks.Task ExecuteAsync(System.Threading.CancellationToken cancellation_token)
        {
            _db.ClearExpiredLocks();

            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
