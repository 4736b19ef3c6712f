/*
 * Registers the server integration services: the legacy server service per lifetime scope, the
 * upload facade per resolve, and shared singletons for the simple usage service and the
 * authentication handler factory, each under one interface.
 */
using Autofac;
using PriraTor.WebApps.Integrations.PriraTor;

namespace PriraTor.WebApps.Web.Injection.Integrations;

public class PriraTorModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<LegacyPriraTorServerService>()
               .As<IPriraTorServerService>()
               .InstancePerLifetimeScope();

        builder.RegisterType<PriraTorServerUploadFacade>()
               .As<IPriraTorServerUploadFacade>()
               .InstancePerDependency();

        builder.RegisterType<PriraTorServerSimpleUsageService>()
               .As<IPriraTorServerUsageService>()
               .SingleInstance();

        builder.RegisterType<AuthenticationHandlerFactory>()
               .SingleInstance()
               .As<IAuthenticationHandlerFactory>();
    }
}
