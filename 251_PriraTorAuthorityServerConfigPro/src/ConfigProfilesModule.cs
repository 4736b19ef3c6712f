/*
 * Registers the config profile services: the options object always, and for IConfigProfileManager
 * either the crawling manager or the no-op one, chosen by Enabled. Both are singletons, so the
 * real manager's first crawl runs when the container first builds it, and its catalogue is shared
 * by every caller.
 */
using PriraTor.AuthorityServer.IO;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.ConfigProfiles
{
    public sealed class ConfigProfilesModuleOptions
    {
        public required bool Enabled { get; init; }
        public required string RootDirectory { get; init; }
        public required int RefreshIntervalSeconds { get; init; }
    }

    public static class ConfigProfilesModuleExtensions
    {
        public static IServiceCollection AddConfigProfileModuleServices(this IServiceCollection services, ILogger logger, ConfigProfilesModuleOptions options)
        {
            // Always register module options — it's just a POCO, no cost to unused state.
            services.AddSingleton(options);

            if (options.Enabled)
            {
                logger.LogInformation($"Registering config profile manager. RootPath='{options.RootDirectory}' RefreshInterval={options.RefreshIntervalSeconds}s");
                // RootDirectory and RefreshIntervalSeconds reach the manager through the options
                // singleton registered above.
                services.AddSingleton<IConfigProfileManager, ConfigProfileManager>();
            }
            else
            {
                logger.LogWarning("Config profiles are disabled via the Server.UseConfigProfiles setting");
                services.AddSingleton<IConfigProfileManager, NullConfigProfileManager>();
            }
            
            return services;
        }
    }
}
