/*
 * States of a processor job. Running is 0, so it is the default value.
 */
namespace PriraTor.WebApps.Administration.API.Models.Indexing.Processor
{
    public enum ProcessorJobStatus
    {
        Running,

        Failed,

        Successful,

        Cancelled,

        Skipped
    }
}
