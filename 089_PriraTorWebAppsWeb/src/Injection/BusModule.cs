// Written for the build: the bus. The app's units of work publish their domain events through TransitBus,
// which hands them on to an in-memory MassTransit bus; its consumers are the listeners in Bus/Listeners that keep the
// indexing and forms read models and process managers up to date, the queue counts, a new queue's permissions and counts,
// and an enqueued item's thumbnail request. MassTransit's own hosted service starts the bus with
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
            x.AddConsumer<IndexingCountListener>();
            x.AddConsumer<QueueCreationListener>();
            x.AddConsumer<FileThumbnailGeneratorListener>();
            // The indexing app's own listeners (056): an item's file history, an item routed by its pre-processing sent
            // back through it where its new queue's page differs, and an action that runs the pre-processors again.
            // (PostActionListener repeats PreProcessorPostActionListener, so only one of the two listens.)
            x.AddConsumer<PriraTor.WebApps.Indexing.History.FileHistoryWriterListener>();
            x.AddConsumer<PriraTor.WebApps.Indexing.Processing.PreProcessing.PostPreProcessorListener>();
            x.AddConsumer<PriraTor.WebApps.Indexing.Processing.ProcessingV2.PreProcessorPostActionListener>();
            x.UsingInMemory((context, cfg) =>
            {
                // A metadata collection goes on the bus in its keyed JSON form (a copy of the options: they may be in use).
                cfg.ConfigureJsonSerializerOptions(options =>
                {
                    options = new System.Text.Json.JsonSerializerOptions(options);
                    options.Converters.Insert(0, new MetadataCollectionJsonConverter());
                    return options;
                });
                cfg.ConfigureEndpoints(context);
            });
        });
        builder.Populate(services);
    }
}
