/*
 * Passes item lifecycle events to the metadata service and the search service, keyed by the
 * message's aggregate Id. Dequeued, Enqueued and Released messages are added to both services.
 * Indexed and Reactivated call Execute on the metadata service and then ProcessItem on the search
 * service. Metadata is always handled before search for the same message.
 */
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Metadata;
using PriraTor.WebApps.Search;
using MassTransit;

namespace PriraTor.WebApps.Web.Bus.Listeners;

class MetadataCopyListener :
    IConsumer<Dequeued>,
    IConsumer<Enqueued>,
    IConsumer<Indexed>,
    IConsumer<Released>,
    IConsumer<Reactivated>
{
    private readonly ILogger<MetadataCopyListener> _logger;
    private readonly IMetadataService _metadataService;
    private readonly SearchService _searchService;

    public MetadataCopyListener(IMetadataService metadataService, 
        ILogger<MetadataCopyListener> logger,
        SearchService searchService)
    {
        _metadataService = metadataService;
        _logger = logger;
        _searchService = searchService;
    }

    public async Task Consume(ConsumeContext<Dequeued> context)
    {
        var itemId = context.Message.AggregateId;
        // Add and QueueItem are called without awaiting, so the consume completes as soon as both
        // calls return.
        _metadataService.Add(itemId, context.Message);
        _searchService.QueueItem(itemId, context.Message);
    }

    public async Task Consume(ConsumeContext<Enqueued> context)
    {
        var itemId = context.Message.AggregateId;
        _metadataService.Add(itemId, context.Message);
        _searchService.QueueItem(itemId, context.Message);
    }

    public async Task Consume(ConsumeContext<Indexed> context)
    {
        var itemId = context.Message.AggregateId;
        // Awaited in order, so search processing starts only after the metadata Execute has
        // finished; an exception from either one fails the consume.
        await _metadataService.Execute(itemId);
        await _searchService.ProcessItem(itemId);
    }

    public async Task Consume(ConsumeContext<Released> context)
    {
        var itemId = context.Message.AggregateId;
        _metadataService.Add(itemId, context.Message);
        _searchService.QueueItem(itemId, context.Message);
    }

    public async Task Consume(ConsumeContext<Reactivated> context)
    {
        var itemId = context.Message.AggregateId;
        await _metadataService.Execute(itemId);
        await _searchService.ProcessItem(itemId);
    }
}
