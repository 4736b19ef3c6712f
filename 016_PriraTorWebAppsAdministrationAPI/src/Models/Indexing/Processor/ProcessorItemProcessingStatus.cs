/*
 * Enumerates the four states a processor item can be in.
 */
namespace PriraTor.WebApps.Administration.API.Models.Indexing.Processor
{
    public enum ProcessorItemProcessingStatus
    {
        Running = 0,
        Failed = 1,
        Successful = 2,
        Cancelled = 3
    }
}
