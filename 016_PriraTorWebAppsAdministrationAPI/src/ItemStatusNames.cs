// Added for the build: the item states under the names this part's handlers use. The read model (056) keeps
// an item's state as Status (Enqueued, Dequeued, Indexed); these handlers call a waiting item Pending, a
// dequeued one Active and an indexed one Processing.
using PriraTor.WebApps.Indexing.ReadModel.Enums;

namespace PriraTor.WebApps.Indexing.ReadModel.Enums
{
    internal static class ItemStatus
    {
        public const Status Pending = Status.Enqueued;
        public const Status Enqueued = Status.Enqueued;
        public const Status Active = Status.Dequeued;
        public const Status Processing = Status.Indexed;
        // Items held in a closed queue are the ones waiting in it.
        public const Status Held = Status.Enqueued;
    }
}

namespace PriraTor.WebApps.Administration.Infrastructure.Enums
{
    internal static class ItemStatus
    {
        public const Status Pending = Status.Enqueued;
    }
}
