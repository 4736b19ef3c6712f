/*
 * Query options for a queue's processors: an optional time window between After and Before, 64-bit
 * paging values and a status filter.
 */
using PriraTor.WebApps.Indexing.Domain.Processor;

namespace PriraTor.WebApps.App.Indexing.API.Models;

public class GetQueueProcessorsRequestParameters
{
    public DateTimeOffset? After { get; set; }

    public DateTimeOffset? Before { get; set; }

    public long? Limit { get; set; }

    public long? Offset { get; set; }

    public ProcessorStatus[]? Status { get; set; }
}
