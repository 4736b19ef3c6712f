/*
 * Internal stage settings with a flat mapping list and a grid mapping list, both starting empty
 * when the JSON omits them.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

internal class MapMetadataProcessor : StageProcessor
{
    public const string ProcessorId = "mapMetadata";
    public override string Id => ProcessorId;

    public List<MapMetadataModel> MappingValues { get; set; } = new();
    public List<GridMapMetadataModel> GridMappingValues { get; set; } = new();
}
