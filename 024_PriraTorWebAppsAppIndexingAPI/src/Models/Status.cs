/*
 * Enumerates nine status values, numbered from zero in declared order since none is assigned.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models {
    public enum Status {
        Configuring,
        Pending,
        Running,
        Successful,
        Failed,
        Cancelled,
        Split,
        Queued,
        Skipped
    }
}
