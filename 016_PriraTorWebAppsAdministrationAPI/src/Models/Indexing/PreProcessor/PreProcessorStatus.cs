/*
 * Overall states of a pre-processor, starting at Configuring. Queued and Skipped follow Split,
 * with values 7 and 8.
 */
namespace PriraTor.WebApps.Administration.API.Models.Indexing.PreProcessor
{
    public enum PreProcessorStatus
    {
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
