/*
 * A read-only flag for whether batch inclusion is allowed, and a settable include choice.
 */
namespace PriraTor.Desktop.Support
{
    internal interface IIncludeBatchHandler
    {
        bool AllowsBatchInclusion { get; }

        bool IncludeBatch { get; set; }
    }
}
