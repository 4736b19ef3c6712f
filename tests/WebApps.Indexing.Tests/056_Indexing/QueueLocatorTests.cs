using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Services;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The queue locator that outputs and stages use to turn a configured target into a queue, over the app's
/// read model and page settings.
/// </summary>
public class QueueLocatorTests
{
    [Fact]
    public async Task A_queue_named_on_a_page_without_a_queue_type_is_found_by_its_name()
    {
        using var pipeline = new ActionPipeline();
        await pipeline.Queue("Invoices");
        var type = new SharedQueueType { Id = pipeline.Page.Queues.Single().Id, Name = "Invoices" };
        var urgent = await pipeline.Store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(type, "Urgent")));
        await pipeline.Store.Project();

        var locator = new QueueLocator(pipeline.ReadContext(), pipeline.Pages, NullLogger<QueueLocator>.Instance, null);

        Assert.Equal(urgent, await locator.Locate(new QueueLookup { Page = new PageTarget { Id = "idx" }, Queue = new QueueTarget { Lookup = "Urgent" } }));
    }
}
