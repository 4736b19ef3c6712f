/*
 * Batch-inclusion choice that forbids inclusion: the batch always reads as excluded, and any
 * attempt to change that throws.
 */
namespace PriraTor.Desktop.Support;

internal sealed class NullIncludeBatchHandler : IIncludeBatchHandler
{
    public NullIncludeBatchHandler()
    {
        AllowsBatchInclusion = false;
    }

    public bool AllowsBatchInclusion { get; }

    public bool IncludeBatch
    {
        get => false;
        set => throw new InvalidOperationException("Setting Include Batch is not valid on NullIncludeBatchHandler");
    }
}
