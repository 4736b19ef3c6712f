/*
 * Autofac module that wires the monitoring app. It registers mediator handlers from the monitoring
 * controller's assembly, the query services for indexing, directories and blob storage, and a
 * resolver that picks a query service by observee type. The indexing service is created per
 * dependency, while the directory and blob storage services are singletons.
 */
using Autofac;
using Autofac.Core;
using PriraTor.WebApps.Administration.Pages.Monitoring;
using PriraTor.WebApps.App.Monitoring.API.Controllers;
using PriraTor.WebApps.Monitoring.Query;
using PriraTor.WebApps.Monitoring.Query.Azure;
using PriraTor.WebApps.Monitoring.Query.Directory;
using PriraTor.WebApps.Monitoring.Query.Indexing;
using System.Reflection;

namespace PriraTor.WebApps.Web.Injection.Apps;

public class MonitoringModule : Module {
    protected override void Load(ContainerBuilder builder) {
        builder.RegisterMediatrHandlers(Assembly.GetAssembly(typeof(MonitoringController)));

        builder.RegisterType<AutofacQueryResolver>()
            .As<IObserveeQueryResolver>()
            .InstancePerDependency();

        builder
            .RegisterType<IndexingQueryService>()
            .AsImplementedInterfaces()
            .InstancePerDependency();

        builder.RegisterType<DirectoryQueryService>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<AzureBlobStorageQueryService>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }

    /// <summary>
    /// For closes IObserveeQueryService&lt;&gt; over the observee's runtime type and resolves it
    /// from the container. An observee of type X therefore needs a registered
    /// IObserveeQueryService&lt;X&gt;, and a subclass without its own registration fails to
    /// resolve.
    /// </summary>
    public class AutofacQueryResolver(IComponentContext ctx) : IObserveeQueryResolver {
        public IObserveeQueryService For(IObservee obs)
            => (IObserveeQueryService) ctx.Resolve(typeof(IObserveeQueryService<>).MakeGenericType(obs.GetType()));
    }
}
