// Written for the build (issue 16): the bus. The app's units of work publish their domain events through TransitBus,
// which hands them on to an in-memory MassTransit bus; its consumers are the listeners in Bus/Listeners that keep the
// indexing and forms read models and process managers up to date. MassTransit's own hosted service starts the bus with
// the host.
using Autofac;
using Autofac.Extensions.DependencyInjection;
using MassTransit;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Web.Bus;
using PriraTor.WebApps.Web.Bus.Listeners;

namespace PriraTor.WebApps.Web.Injection;

public class BusModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // One buffer per lifetime scope, so a request's events go out on its own commit.
        builder.RegisterType<TransitBus>().As<PriraTor.WebApps.Common.Infrastructure.Bus.IBus>().InstancePerLifetimeScope();

        var services = new ServiceCollection();
        services.AddMassTransit(x =>
        {
            x.AddConsumer<IndexingReadDenormaliser>();
            x.AddConsumer<IndexingProcessManagerDenormaliser>();
            x.AddConsumer<FormsReadDenormaliser>();
            x.AddConsumer<FormsProcessManagerDenormaliser>();
            x.AddConsumer<MetadataCopyListener>();
            x.UsingInMemory((context, cfg) => cfg.ConfigureEndpoints(context));
        });
        builder.Populate(services);
    }
}
