/*
 * States of a pre-processor job. Success is 0, so it is the default value.
 */
namespace PriraTor.WebApps.Administration.API.Models.Indexing.PreProcessor
{
    public enum PreProcessorJobStatus
    {
        Success,
        Failed,
        Skipped,
        Cancelled,
        Running
    }
}
