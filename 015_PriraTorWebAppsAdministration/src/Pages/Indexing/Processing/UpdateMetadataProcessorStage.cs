/*
 * Holds the settings of the update-metadata processing stage, whose Name is the fixed text "Update
 * Metadata" and whose bool switches all start false.
 */
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing;

public class UpdateMetadataProcessorStage : IProcessorStage
{
    /// <summary>
    /// The default Id comes from GuidHelper given the text "updateMetadata", and the setter lets a
    /// stored value replace it.
    /// </summary>
    public Guid Id { get; set; } = GuidHelper.GenerateGuidFromString("updateMetadata");
    public string Name => "Update Metadata";
    public string? Alias { get; set; }
    public bool Cascade { get; set; }
    public Guid? NextStage { get; set; }
    public bool Index { get; set; } = false;
    public bool UpdateMetadata { get; set; } = false;
    public bool ClearExistingMetadata { get; set; } = false;
    public bool CopyAttributes { get; set; } = false;
    public List<MappingValue> MappingValues { get; set; }
    public bool Disabled { get; set; }

}
