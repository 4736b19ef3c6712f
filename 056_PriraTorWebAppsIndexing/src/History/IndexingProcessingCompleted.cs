/*
 * Records that a processor finished an action. It stamps the current UTC time and describes the
 * action (id, name, display icon and colour) and the processor id as nested metadata objects. The
 * same constant serves as the event name and as the metadata key behind ProcessorId, which is
 * separate from the "processor" object the constructor builds.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using NodaTime;

namespace PriraTor.WebApps.Indexing.History;

internal class IndexingProcessingCompleted: HistoryEvent
{
    private const string Name = "PriraTor.WebApps.Indexing.ProcessorCompleted";

    public string? ProcessorId
    {
        get => (Metadata[Name] as SingleMetadataItem)?.Value;
        set 
        {
            // An existing item first gets the new value. The key is then set to a fresh item
            // holding that value in either case.
            if (Metadata[Name] is SingleMetadataItem item)
            {
                item.Value = value;
            }

            Metadata[Name] = new SingleMetadataItem(Name, null)
            {
                Value = value
            };
        }
    }

    public IndexingProcessingCompleted(ProcessorV2Dto processor, IActionConfiguration action) : base(Name, null)
    {
        // The timestamp is taken when this object is constructed, in UTC.
        Timestamp = Instant.FromDateTimeOffset(DateTimeOffset.UtcNow);
        // Replaces the metadata wholesale, with the action object placed before the processor
        // object.
        Metadata = getMetadata(action, processor);
    }

    private static IMetadataCollection getMetadata(IActionConfiguration configuration, ProcessorV2Dto processor)
    {
        var metadata = new MetadataCollection(new IMetaDataItem[]
        {
            getActionMetadata(configuration),
            getProcessorMetadata(processor)
        });
        
        return metadata;
    }

    private static ObjectMetadataItem getProcessorMetadata(ProcessorV2Dto processor)
    {
        // The processor object carries only the id, written as a string.
        var processorObj = new ObjectMetadataItem("processor")
        {
            new SingleMetadataItem("id", processor?.Id.ToString())
        };
        return processorObj;
    }


    /// <summary>
    /// A null configuration still yields the full shape: action{id:null, name:null,
    /// display{icon:null, colour:null}}.
    /// </summary>
    private static ObjectMetadataItem getActionMetadata(IActionConfiguration? configuration)
    {
        var action = new ObjectMetadataItem("action")
        {
            new SingleMetadataItem("id", configuration?.Id.ToString()),
            new SingleMetadataItem("name", configuration?.Name),
            getDisplayMetadata(configuration?.Display)
        };
        return action;
    }

    private static IMetaDataItem getDisplayMetadata(IActionDisplay? configurationDisplay)
    {
        // Both keys are always written, with null values when the display is missing.
        return new ObjectMetadataItem("display")
        {
            new SingleMetadataItem("icon", configurationDisplay?.Icon),
            new SingleMetadataItem("colour", configurationDisplay?.Colour)
        };
    }
}
