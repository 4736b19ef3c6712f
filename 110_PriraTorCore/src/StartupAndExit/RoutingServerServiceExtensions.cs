/*
 * Registers the routing server's hosted services, its service lock and route-timeout monitoring
 * with the dependency injection container. AddRoutingServerServices adds the deferred startup
 * loader and the route service as hosted services. It resolves one shared ServiceLock through
 * RouteServiceLockFactory and then calls AddRoutingMonitoring, which can also be called on its
 * own.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Routing;
using PriraTor.Core.Server;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.StartupAndExit;

public static class RoutingServerServiceExtensions
{
    public static IServiceCollection AddRoutingServerServices(this IServiceCollection services, ILogger logger)
    {
        // Registered before RouteService, so the host handles the loader first when it starts
        // hosted services.
        services.AddHostedService<ServerDeferredStartupServicesLoader>();
        services.AddHostedService<RouteService>();
        services.AddTransient<AppServiceHost>();
        services.AddTransient<INotifyBackgroundServiceFailure, NotifyBackgroundServiceFailure>();
        services.AddSingleton<RouteServiceStartupOptions>();
        services.AddSingleton<RouteServiceLockFactory>();
        // Singleton built once by the factory, so every consumer in the container shares this
        // lock.
        services.AddSingleton<ServiceLock>(sp => sp.GetRequiredService<RouteServiceLockFactory>()
            .Create());

        // Monitoring
        AddRoutingMonitoring(services);

        return services;
    }

	public static IServiceCollection AddRoutingMonitoring(this IServiceCollection services)
    {
        services.AddSingleton<IRouteTimeoutMonitor, RouteMonitorTimer>();
        services.AddTransient<IRouteTimeoutLimitQuery, RouteTimeoutQuery>();
		services.AddTransient<RouteTimeoutNotificationEmailFactory>();
		services.AddTransient<IRouteNotificationEmail>(sp =>
			sp.GetRequiredService<RouteTimeoutNotificationEmailFactory>()
				        .Create());
		return services;
	}
}
