/*
 * Registers the core services in a dependency injection container. AddCoreServices first calls
 * AddCommonCoreServices and then adds the mutex collection and the MediatR handlers found in this
 * assembly. AddCommonCoreServices can be called on its own when those two are not wanted.
 * Caller-supplied objects become singletons. The SQLite context and the repositories are scoped,
 * so repositories resolved in one scope share one context. The services themselves are transient.
 */
using Microsoft.Extensions.DependencyInjection;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents.Persistence;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Logging;
using PriraTor.Core.Persistence.Sqlite;
using PriraTor.Core.Settings;
using NodaTime;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Logging;
using PriraTor.Persistence.Sqlite;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

#nullable enable

namespace PriraTor.Core.StartupAndExit
{
    public static class CoreServiceExtensions
    {
        public static IServiceCollection AddCoreServices(this IServiceCollection services, AppContext app_context, MutexCollection app_mutexes, IEventNotifier event_notifier, ILoggerFactory logger_factory, ILogger logger)
        {
            AddCommonCoreServices(services, app_context, event_notifier, logger_factory, logger);
            services.AddSingleton(app_mutexes);
            services.AddMediatR(options =>
            {
                // Handlers are discovered in the assembly that contains this class, so handlers in
                // other assemblies need their own registration.
                options.RegisterServicesFromAssembly(typeof(CoreServiceExtensions).Assembly);
            });
            return services;
        }

        public static IServiceCollection AddCommonCoreServices(this IServiceCollection services, AppContext app_context, IEventNotifier event_notifier, ILoggerFactory logger_factory, ILogger logger)
        {
            services.AddSingleton(logger);
            services.AddSingleton(logger_factory);
            services.AddSingleton(app_context);
            // The same app_context instance is registered under its concrete type and two
            // interfaces, so resolving any of the three returns one object.
            services.AddSingleton<ICommonDataFolderAccessor>(app_context);
            services.AddSingleton<IApplicationSettingsProvider>(app_context);
            services.AddSingleton(ApplicationInstance.ApplicationInfo);
            services.AddSingleton(event_notifier);
            // The memory and GDI debug flags are read once, here at registration, so later changes
            // to Startup do not reach this logger.
            services.AddSingleton<IDiagnosticsLogger>(new DiagnosticsLogger(
                logger, 
                app_context.Startup.DebugMemoryUsage, 
                app_context.Startup.DebugGdiObjectUsage));
            services.AddSingleton<IMemoryOptimiser, MemoryOptimiser>();
            services.AddSingleton<IMemoryPressureChecker, MemoryPressureChecker>();
            services.AddSingleton<IMemoryServices, MemoryServices>();
            // Scoped, so every repository resolved within one scope works on the same database
            // context.
            services.AddScoped<SqliteApplicationDbContext>();
            services.AddTransient<ISqliteApplicationDatabasePath, SqliteApplicationDatabasePathAccessor>();
            services.AddTransient<IKfiGlobalsService, KfiGlobalsService>();
            services.AddScoped<IKfiGlobalsRepository, KfiGlobalsRepository>();
            services.AddTransient<IGlobalCountersService, GlobalCountersService>();
            // A factory is used so the repository receives the system clock and the logger
            // captured here, alongside the scoped context.
            services.AddScoped<IGlobalCountersRepository>(sp => 
                new GlobalCountersRepository(
                    sp.GetRequiredService<SqliteApplicationDbContext>(), 
                    TimeProvider.System, 
                    logger));
            return services;
        }
    }
}
