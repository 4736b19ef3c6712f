/*
 * Registers PermissionManager with one instance per scope and returns the collection so calls can
 * be chained.
 */
using PriraTor.AuthorityServer.Users;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.IdCounters
{
    public static class UsersModuleExtensions
    {
        public static IServiceCollection AddUsersModuleServices( this IServiceCollection services, ILogger logger )
        {
            services.AddScoped<PermissionManager>();
            return services;
        }
    }
}
