/*
 * Adds a "stages" member to a filter context builder from stage metadata. Each metadata entry is
 * copied once as is. It is copied again under the alias of the stage whose Id equals the entry's
 * Id parsed as a Guid, so templates can reach a value by id or by alias. Null metadata yields an
 * empty collection.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

public static class StageMetadataExtensions
{
    public static FilterContextBuilder AddStages(this FilterContextBuilder context, IReadOnlyMetadataCollection? metadata, IEnumerable<IProcessorStage>? stages = null)
    {
        if (metadata == null)
        {
            return context.AddMember(MetadataObjectBuilder.For("stages", MetadataCollection.Empty));
        }
        
        if (stages == null)
        {
            stages = Enumerable.Empty<IProcessorStage>();
        }
        // ToDictionary throws if two stages share an Id.
        var stageDictionary = stages.ToDictionary(end => end.Id, end => end);

        var newMetadata = new MetadataCollection();
        foreach (var metadataItem in metadata)
        {
            newMetadata.Add(metadataItem.Clone());
            if (Guid.TryParse(metadataItem.Id, out var metadataId) && stageDictionary.TryGetValue(metadataId, out var value))
            {
                newMetadata.Add(metadataItem.Clone(value.Alias));
            }
        }

        return context.AddMember(MetadataObjectBuilder.For("stages", newMetadata));
    }
}
