/*
 * Read-only view of a queue: id, type id, name, status and an item count as a long.
 */
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Indexing.ReadModel.Items;
using System;

namespace PriraTor.WebApps.Indexing.Queries {
    public interface IQueue {
        Guid Id { get; }
        Guid TypeId { get; }
        string Name { get; }

        QueueStatus Status { get; }
        long Items { get; }


    }
}
