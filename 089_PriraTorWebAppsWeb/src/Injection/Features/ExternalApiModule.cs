/*
 * Registers external API support: endpoint modules from the assemblies of three endpoint types,
 * the repository of endpoint instances, and one shared endpoint service exposed under all its
 * interfaces.
 */
using Autofac;
using PriraTor.WebApps.ExternalApi;
using PriraTor.WebApps.ExternalApi.AbnLookup;
using PriraTor.WebApps.ExternalApi.CalbeTra;
using PriraTor.WebApps.ExternalApi.Geoscape;
using PriraTor.WebApps.ExternalApi.Modules;

namespace PriraTor.WebApps.Web.Injection.Features;

public class ExternalApiModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        loadEndpointModules(builder);

        // The endpoint instances kept in the settings (047), which the endpoint service and the administration API read.
        builder.RegisterType<PriraTor.WebApps.ExternalApi.Legacy.ExternalApiEndpointInstanceRepository>()
               .As<PriraTor.WebApps.Administration.ExternalApi.IExternalApiEndpointInstanceRepository>()
               .InstancePerDependency();

        builder.RegisterType<ExternalApiEndpointService>()
               .AsImplementedInterfaces()
               .SingleInstance();
    }

    private void loadEndpointModules(ContainerBuilder builder)
    {
        loadEndpointModule<CalbeTraEndpoint>(builder);
        loadEndpointModule<GeoscapeEndpoint>(builder);
        loadEndpointModule<AbnLookupEndpoint>(builder);
    }

    /// <summary>
    /// Scans the whole assembly that holds TEndpoint and registers every concrete type assignable
    /// to IEndpointModule as a singleton under its interfaces; TEndpoint only picks the assembly
    /// and is not itself registered here.
    /// </summary>
    private void loadEndpointModule<TEndpoint>(ContainerBuilder builder) where TEndpoint : IEndpoint
    {
        builder.RegisterAssemblyTypes(typeof(TEndpoint).Assembly)
               .Where(type => type.IsAssignableTo<IEndpointModule>())
               .AsImplementedInterfaces()
               .SingleInstance();
    }
}
