/*
 * Read-only view of an item: its id, queue, file id and name.
 */
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Indexing.ReadModel.Items;
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Indexing.Queries {
    public interface IItem {
        Guid Id { get; }
        IQueue Queue { get; }
        Guid FileId { get; }
        string Name { get; }
    }
}
