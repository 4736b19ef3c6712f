/*
 * Registers the integration server's services: two hosted services the host starts, a transient
 * AppServiceHost, a shared startup options object, a failure notifier and an integration lock
 * factory.
 */
using PriraTor.Core.Common;
using PriraTor.Core.IntegrationServices;
using PriraTor.Core.Server;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.StartupAndExit;

public static class IntegrationServerServiceExtensions
{
    public static IServiceCollection AddIntegrationServerServices(this IServiceCollection services, ILogger logger)
    {
        services.AddHostedService<ServerDeferredStartupServicesLoader>();
        services.AddHostedService<IntegrationService>();
        services.AddTransient<AppServiceHost>();

        services.AddSingleton<IntegrationServiceStartupOptions>();
        services.AddTransient<INotifyBackgroundServiceFailure, NotifyBackgroundServiceFailure>();
        services.AddSingleton<IntegrationServiceLockFactory>();
        // The lock is a singleton that the factory's Create builds on first resolution, so every
        // consumer shares that one instance.
        services.AddSingleton(sp => sp.GetRequiredService<IntegrationServiceLockFactory>().Create());

        return services;
    }
}
