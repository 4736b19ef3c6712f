using PriraTor.WebApps.Indexing.Domain.Item;
using ReadModelStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.Status;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers.ItemFilter;

/// <summary>
/// Written for the build: GetItemRequestHandler, written for another version, keeps to items not yet indexed with
/// <c>dto.Status == (int)Item.Status.New || dto.Status == (int)Item.Status.Claimed</c>: item states nested in an
/// <c>Item</c>, compared as numbers with the read model's status. 058's aggregate <c>Item</c> can't hold a nested
/// <c>Status</c> beside its <c>Status</c> property, so that file names this class <c>Item</c> (a using alias).
/// </summary>
public static class ItemStates
{
    /// <summary>
    /// New is an item waiting in its queue (058's Enqueued; a claim leaves it there), Claimed one taken out of the
    /// queue for indexing (Dequeued). Their numbers are those of 058's ItemStatus and of the read model's Status.
    /// </summary>
    public enum Status
    {
        New = (int)ItemStatus.Enqueued,
        Claimed = (int)ItemStatus.Dequeued
    }

    // The read model's status compared with such a number (an equality EF Core translates as a column comparison).
    extension(ReadModelStatus)
    {
        public static bool operator ==(ReadModelStatus status, int value) => (int)status == value;

        public static bool operator !=(ReadModelStatus status, int value) => (int)status != value;
    }
}
