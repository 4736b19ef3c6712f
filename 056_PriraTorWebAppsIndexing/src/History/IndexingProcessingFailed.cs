/*
 * Records a failed indexing processing run as a history event named by the Name constant. The
 * constructor stamps the current UTC instant and builds metadata from the action and the
 * processor. The action object holds id, name and a display object with icon and colour; the
 * processor object holds only the processor id.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using NodaTime;
using IMetadataCollection = PriraTor.WebApps.Metadata.IMetadataCollection;

namespace PriraTor.WebApps.Indexing.History;

internal class IndexingProcessingFailed : HistoryEvent
{
    private const string Name = "PriraTor.WebApps.Indexing.ProcessingFailed";

    /// <summary>
    /// The null base argument means the event carries no user.
    /// </summary>
    public IndexingProcessingFailed(ProcessorV2Dto processor, IActionConfiguration action) : base(Name, null)
    {
        Timestamp = Instant.FromDateTimeOffset(DateTimeOffset.UtcNow);
        Metadata = getMetadata(action, processor);
    }

    /// <summary>
    /// Builds a two-item collection in which the action object comes before the processor object.
    /// </summary>
    private static IMetadataCollection getMetadata(IActionConfiguration configuration, ProcessorV2Dto processor)
        => new MetadataCollection([
            getActionMetadata(configuration),
                getProcessorMetadata(processor)
        ]);

    private static ObjectMetadataItem getProcessorMetadata(ProcessorV2Dto processor)
    {
        var metadataItem = new ObjectMetadataItem("processor");

        metadataItem.Add(new SingleMetadataItem("id", processor.Id.ToString()));

        return metadataItem;
    }

    private static ObjectMetadataItem getActionMetadata(IActionConfiguration configuration)
    {
        var metadataItem = new ObjectMetadataItem("action");

        metadataItem.Add(new SingleMetadataItem("id", configuration.Id.ToString()));
        metadataItem.Add(new SingleMetadataItem("name", configuration.Name));
        metadataItem.Add(getDisplayMetadata(configuration.Display));

        return metadataItem;
    }

    /// <summary>
    /// Nested under the action object, so icon and colour sit one level below the action's id and
    /// name.
    /// </summary>
    private static IMetaDataItem getDisplayMetadata(IActionDisplay configurationDisplay)
    {
        var metadataItem = new ObjectMetadataItem("display");

        metadataItem.Add(new SingleMetadataItem("icon",
            configurationDisplay.Icon));
        metadataItem.Add(new SingleMetadataItem("colour",
            configurationDisplay.Colour));

        return metadataItem;
    }
}
