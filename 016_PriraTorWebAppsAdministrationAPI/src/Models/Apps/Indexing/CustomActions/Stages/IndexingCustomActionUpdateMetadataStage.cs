/*
 * Settings for the "update-metadata" stage: three flags that default to false and a mapping list
 * that starts empty rather than null.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionUpdateMetadataStage : IndexingCustomActionStage
{
    public bool UpdateMetadata { get; set; }
    public bool ClearExistingMetadata { get; set; }
    public bool CopyAttributes { get; set; }
    public List<MappingValueModel> MappingValues { get; set; } = new();
}
