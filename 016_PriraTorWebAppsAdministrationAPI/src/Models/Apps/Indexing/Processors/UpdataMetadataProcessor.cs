/*
 * Internal stage settings for updating metadata; the class name is spelled Updata, but its id and
 * discriminator are "updateMetadata". The mapping list starts empty.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

internal class UpdataMetadataProcessor : StageProcessor
{
    public const string ProcessorId = "updateMetadata";
    public override string Id => ProcessorId;

    public bool ClearExistingMetadata { get; set; }
    public bool CopyAttributes { get; set; }
    public List<MappingValueModel> MappingValues { get; set; } = new();
}
