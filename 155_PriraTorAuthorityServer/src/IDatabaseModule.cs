using System;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.AuthorityServer
{
    /// <summary>
    /// A module that can be used to add support for a given database type to the server.
    /// </summary>
    public interface IDatabaseModule
    {
        /// <summary>
        /// Adds the entity framework stores to the <see cref="IdentityBuilder"/>
        /// </summary>
        /// <param name="builder">The Identity Builder</param>
        /// <returns>The <see cref="IdentityBuilder"/> this method extends</returns>
        IdentityBuilder AddEntityFrameworkStores(IdentityBuilder builder);

        /// <summary>
        /// Sets up the services required for the database module. Usual things like
        /// database contexts and other internal services should be registered here.
        /// </summary>
        /// <param name="services">The <see cref="IServiceCollection" /> that contains the
        /// services to configure</param>
        void ConfigureServices(IServiceCollection services);

        /// <summary>
        /// Do migrations to the database after ensuring it exists
        /// </summary>
        /// <param name="service_provider">An optional service provider to use for contexts with dependency injection</param>
        /// <param name="current_version">The current schema version the database is at if it exists.</param>
        void DoMigrations(IServiceProvider service_provider, int current_version);

        /// <summary>
        /// Builds out the Health Check for this module's database.
        /// </summary>
        /// <param name="health_checks_builder">The <see cref="IHealthChecksBuilder" /> and associated <see cref="IServiceCollection" /> to add services
        /// to.</param>
        IHealthChecksBuilder AddHealthChecks(IHealthChecksBuilder health_checks_builder);
    }
}
