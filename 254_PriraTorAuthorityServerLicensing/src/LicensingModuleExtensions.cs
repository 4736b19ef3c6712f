// Written for the build: Startup calls services.AddLicensingModuleServices(logger) like the other
// modules' registration methods. LicensePoolManager takes the pool data file path and the
// UseLicensing setting, so it is built by a factory; it owns the scope its repositories come from.
// One manager serves the server's life: its connected clients are kept only in memory, and the
// licence socket server, its zombie sweep and the controllers all resolve it.
using PriraTor.AuthorityServer.Licensing.Database;
using PriraTor.AuthorityServer.Licensing.Throughput;
using PriraTor.AuthorityServer.Settings.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Licensing
{
    public static class LicensingModuleExtensions
    {
        public static IServiceCollection AddLicensingModuleServices(this IServiceCollection services, ILogger logger)
        {
            services.AddSingleton(provider =>
            {
                var scope = provider.CreateScope();
                var scoped = scope.ServiceProvider;
                return new LicensePoolManager(
                    scoped.GetRequiredService<ILicensingRepository>(),
                    scoped.GetRequiredService<IAuditRepository>(),
                    scoped.GetRequiredService<IAppFolders>().PoolDataFilePath,
                    scoped.GetRequiredService<ServerSettings>().UseLicensing,
                    scoped.GetRequiredService<ILoggerFactory>(),
                    scoped.GetRequiredService<AuthorityServerInfo>(),
                    scope);
            });
            services.AddScoped<LicenseReporting>();
            services.AddScoped<ThroughputManager>();

            return services;
        }
    }
}
