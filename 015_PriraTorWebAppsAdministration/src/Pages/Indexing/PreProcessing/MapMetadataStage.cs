/*
 * Holds the settings of one pre-processing stage that carries two mapping lists, MetadataMapping
 * and GridMetadataMapping, with Worker fixed to WorkerName. The using brings in those mapping
 * types.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class MapMetadataStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.MapMetadata";

    public MapMetadataStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }
    /// <summary>
    /// Both lists start null, not empty, so code that reads them must handle null.
    /// </summary>
    public List<MetadataMapping> MappingValues { get; set; }

    public List<GridMetadataMapping> GridMappingValues { get; set; }

    public string Worker => WorkerName;

    public bool Enabled { get; set; }

    public string ShortName { get; set; }

    public string? Name { get; set; }

    public bool SkipOnFailure { get; set; }
}
