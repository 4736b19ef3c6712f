// Written for the build: the metadata mappings of the map-metadata processor (not shipped), in the shape
// the admin API client (081's MapMetadataModel, GridMapMetadataModel) sends.
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.MetadataMappings;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class MapMetadataModel
{
    public string? FieldId { get; set; }
    public List<string>? SourceMetadata { get; set; }
    public string? MappingDefault { get; set; }
    public List<MetadataMapBaseModel>? Transformations { get; set; }
}

public class GridMapMetadataModel
{
    public string? FieldId { get; set; }
    public string? SourceId { get; set; }
    public List<MapMetadataModel>? ColumnMappings { get; set; }
}
