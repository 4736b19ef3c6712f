/*
 * States a pre-processing stage of an item can report, from Pending and Queued through Running to
 * outcomes such as Success, Failed or Split.
 */
namespace PriraTor.WebApps.Administration.API.Models.Indexing.PreProcessor
{
    public enum PreProcessingItemStageStatus
    {
        Pending,
        Queued,
        Running,
        Success,
        Skipped,
        Failed,
        Cancelled,
        Split
    }
}
