/*
 * Records that one preprocessing stage finished. It stores the stage's id and worker as "stageId"
 * and "stageType", and adds an alias only when the stage has a short name. A null user id is
 * passed.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingPreProcessingStageCompleted: HistoryEvent
{
    public IndexingPreProcessingStageCompleted(IPreProcessorStage stage) : base("IndexingPreProcessingStageCompleted", null)
    {
        Metadata = getMetadata(stage);
    }

    private static IMetadataCollection getMetadata(IPreProcessorStage stage)
    {
        var result = new MetadataCollection(new IMetaDataItem[]
        {
            new SingleMetadataItem("stageId", stage.Id.ToString()),
            new SingleMetadataItem("stageType", stage.Worker)
        });

        // A null or empty ShortName leaves out "stageAlias", so that entry holds only two items; a
        // ShortName of "ocr" adds stageAlias "ocr".
        if (!string.IsNullOrEmpty(stage.ShortName))
        {
            result.Add(new SingleMetadataItem("stageAlias", stage.ShortName));
        }

        return result;
    }
}
