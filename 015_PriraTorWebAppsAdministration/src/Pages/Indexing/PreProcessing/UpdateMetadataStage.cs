/*
 * Holds the settings of one pre-processing stage: a list of MappingValue entries and two switches,
 * with Worker fixed to WorkerName.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class UpdateMetadataStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.UpdateMetadata";

    public UpdateMetadataStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }

    /// <summary>
    /// Both switches start false.
    /// </summary>
    public bool ClearExistingMetadata { get; set; } = false;

    /// <summary>
    /// Starts null, not empty.
    /// </summary>
    public List<MappingValue> MappingValues { get; set; }

    public bool CopyAttributes { get; set; } = false;

    public string Worker => WorkerName;

    public bool Enabled { get; set; }

    public string ShortName { get; set; }

    public string? Name { get; set; }

    public bool SkipOnFailure { get; set; }
}
