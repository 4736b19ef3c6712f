// Written for the build: Startup calls services.AddLookupTablesModuleServices(logger) like the other
// modules. TablesController needs only ITablesRepository, which the database module registers, so
// nothing else is added here.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer
{
    public static class LookupTablesModuleExtensions
    {
        public static IServiceCollection AddLookupTablesModuleServices(this IServiceCollection services, ILogger logger)
        {
            return services;
        }
    }
}
