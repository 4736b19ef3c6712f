/*
 * Batch-inclusion choice that permits inclusion and starts with the batch included, which callers
 * may clear.
 */
namespace PriraTor.Desktop.Support;

internal sealed class IncludeBatchHandler : IIncludeBatchHandler
{
    public IncludeBatchHandler()
    {
        AllowsBatchInclusion = true;
        IncludeBatch = true;
    }

    public bool AllowsBatchInclusion { get; }

    public bool IncludeBatch { get; set; }
}
