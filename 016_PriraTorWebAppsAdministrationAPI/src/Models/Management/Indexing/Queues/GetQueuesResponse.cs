/*
 * Queue listing with a count kept apart from Results, which starts as an empty list.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Management.Indexing.Queues;

public class GetQueuesResponse
{
    public int Count { get; set; }

    public List<QueueManagementModel> Results { get; set; } = new();
}
