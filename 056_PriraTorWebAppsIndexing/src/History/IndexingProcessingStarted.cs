/*
 * History event marking that indexing processing started, storing the processor id as a string
 * under the processorId metadata key.
 */
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.History;

internal class IndexingProcessingStarted : HistoryEvent
{
    private const string ProcessorIdKey = "processorId";

    public IndexingProcessingStarted(Guid processorId) : base("IndexingProcessingStarted", null)
    {
        ProcessorId = processorId.ToString();
    }

    public string? ProcessorId
    {
        get => (Metadata[ProcessorIdKey] as SingleMetadataItem)?.Value;
        // Whether or not an item already exists, the key ends up holding a fresh item with the new
        // value.
        set
        {
            var item = Metadata[ProcessorIdKey] as SingleMetadataItem;

            if (item != null)
                item!.Value = value;

            Metadata[ProcessorIdKey] = new SingleMetadataItem(ProcessorIdKey) { Value = value };
        }
    }
}
