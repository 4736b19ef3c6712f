/*
 * Summary of a queue; Oldest and Newest are settable and nullable, while the other members are
 * read-only.
 */
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Indexing.ReadModel.Items;
using System;

namespace PriraTor.WebApps.Indexing.Queries
{
    public interface IQueueSummary
    {
        Guid Id { get; }

        string Name { get;  }

        Guid TypeId { get;  }

        long Count { get; }

        QueueStatus Status { get; }

        DateTimeOffset? Oldest { get; set; }

        DateTimeOffset? Newest { get; set; }
    }
}
