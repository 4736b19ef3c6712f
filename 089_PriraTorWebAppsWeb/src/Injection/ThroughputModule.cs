// Written for the build: the throughput pools of the indexing, forms and app-credit apps that the licence
// pool manager updates at start (their quota facades, pool updaters, command handlers and the repositories over the
// storage context, where the 3.8.0 storage migration moved the pools).
using System.Reflection;
using Autofac;

namespace PriraTor.WebApps.Web.Injection;

/// <summary>
/// For each of the indexing, forms and app-credit throughput areas, this registers a quota facade,
/// a pool updater and a repository against their interfaces. It then registers the MediatR handlers
/// found in the assemblies that hold the facade interface and the repository.
/// </summary>
public class ThroughputModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // InstancePerDependency gives every resolve its own new object, so none of these types
        // share state through the container.
        builder.RegisterType<PriraTor.WebApps.Indexing.Throughput.QuotaFacade>().As<PriraTor.WebApps.Indexing.Throughput.IQuotaFacade>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Throughput.PoolUpdater>().As<PriraTor.WebApps.Indexing.Throughput.IPoolUpdater>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Throughput.QuotaRepository>().As<PriraTor.WebApps.Indexing.Throughput.IQuotaRepository>().InstancePerDependency();
        // The facade interface and the repository class are used only to locate assemblies. Both
        // are passed so that handlers in either assembly are registered.
        builder.RegisterMediatrHandlers(Assembly.GetAssembly(typeof(PriraTor.WebApps.Indexing.Throughput.IQuotaFacade)));
        builder.RegisterMediatrHandlers(Assembly.GetAssembly(typeof(PriraTor.WebApps.Indexing.Throughput.QuotaRepository)));

        builder.RegisterType<PriraTor.WebApps.Forms.Throughput.QuotaFacade>().As<PriraTor.WebApps.Forms.Throughput.IQuotaFacade>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Forms.Throughput.PoolUpdater>().As<PriraTor.WebApps.Forms.Throughput.IPoolUpdater>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Forms.Throughput.ThroughputRepository>().As<PriraTor.WebApps.Forms.Throughput.IThroughputRepository>().InstancePerDependency();
        builder.RegisterMediatrHandlers(Assembly.GetAssembly(typeof(PriraTor.WebApps.Forms.Throughput.IQuotaFacade)));
        builder.RegisterMediatrHandlers(Assembly.GetAssembly(typeof(PriraTor.WebApps.Forms.Throughput.ThroughputRepository)));

        // App credit has its own facade and repository class names. Its repository is exposed as
        // the IQuotaRepository from the AppCredit namespace, which is a different type from the
        // indexing IQuotaRepository, so the two registrations do not collide.
        builder.RegisterType<PriraTor.WebApps.AppCredit.Throughput.AppCreditQuotaFacade>().As<PriraTor.WebApps.AppCredit.Throughput.IAppCreditQuotaFacade>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.AppCredit.Throughput.PoolUpdater>().As<PriraTor.WebApps.AppCredit.Throughput.IPoolUpdater>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.AppCredit.Throughput.AppCreditQuotaRepository>().As<PriraTor.WebApps.AppCredit.Throughput.IQuotaRepository>().InstancePerDependency();
        builder.RegisterMediatrHandlers(Assembly.GetAssembly(typeof(PriraTor.WebApps.AppCredit.Throughput.IAppCreditQuotaFacade)));
        builder.RegisterMediatrHandlers(Assembly.GetAssembly(typeof(PriraTor.WebApps.AppCredit.Throughput.AppCreditQuotaRepository)));
    }
}
