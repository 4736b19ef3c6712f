/*
 * A list of queue summaries alongside offset and limit paging values.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Indexing.Queries;

public class QueuesQueryResult
{
    public int Offset { get; set; }
    public int Limit { get; set; }
    public List<IQueueSummary> Queues { get; set; }
}
