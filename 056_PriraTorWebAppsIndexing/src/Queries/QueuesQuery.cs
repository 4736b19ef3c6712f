using System;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using MediatR;

namespace PriraTor.WebApps.Indexing.Queries;

/// <summary>
/// Gets a list of queues
/// </summary>
public class QueuesQuery : IRequest<QueuesQueryResult>
{
    /// <summary>
    /// Filters the result to only include the queues with the given type ids.
    /// </summary>
    public Guid[] Types { get; set; }
    
    /// <summary>
    /// Filters the result to only include the queues with the given ids.
    /// </summary>
    public Guid[] Ids { get; set; }
    
    /// <summary>
    /// When enabled, will calculate the item counts for each of the queues. This could have an performance impact.
    /// </summary>
    public bool CalculateCounts { get; set; }

    /// <summary>
    /// Filters the result to queues with the given statuses.
    /// </summary>
    public QueueStatus[] Status { get; set; }
    
    /// <summary>
    /// When enabled, will calculate the dates for oldest item and last item added to each of the queues. This could have an performance impact.
    /// </summary>
    public bool CalculateDates { get; set; }
}
