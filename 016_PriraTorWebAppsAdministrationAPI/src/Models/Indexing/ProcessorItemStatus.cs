namespace PriraTor.WebApps.Administration.API.Models.Indexing;

using PriraTor.WebApps.Administration.API.Models.Indexing.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.Contracts.Processor;

/// <summary>
/// Where an item is in the processor queue.
/// </summary>
public enum ProcessorItemStatus
{
    Enqueued,
    Dequeued,
    Indexed
}
