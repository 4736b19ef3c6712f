/*
 * Queue states with explicit values: Open 0, Closed 1, Suspended 2.
 */
namespace PriraTor.WebApps.Indexing.ReadModel.Enums
{
    public enum QueueStatus
    {
        Open = 0,
        Closed = 1,
        Suspended = 2
    }
}
