/*
 * States of one processor stage for an item. Queued is 0, so it is the default value.
 */
namespace PriraTor.WebApps.Administration.API.Models.Indexing.Processor
{
    public enum ProcessorItemStageStatus
    {
        Queued,

        Running,

        Successful,

        Cancelled,

        Skipped,

        Failed
    }
}
