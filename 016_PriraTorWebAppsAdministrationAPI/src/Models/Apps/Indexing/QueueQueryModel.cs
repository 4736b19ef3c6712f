// Written for the build: the queue row that GetQueuesRequestHandler maps 056's IQueueSummary into and
// AdministrationAppsIndexingController returns; not shipped. Members mirror IQueueSummary (the status
// as its name).
using System;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

public class QueueQueryModel
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public Guid TypeId { get; set; }

    /// <summary>Items in the queue; zero unless counts were asked for.</summary>
    public long Count { get; set; }

    public string Status { get; set; }

    /// <summary>Oldest and newest item dates; null unless dates were asked for.</summary>
    public DateTimeOffset? Oldest { get; set; }
    public DateTimeOffset? Newest { get; set; }
}
