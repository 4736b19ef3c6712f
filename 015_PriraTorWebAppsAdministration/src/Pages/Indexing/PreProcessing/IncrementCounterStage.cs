/*
 * Holds the settings of one pre-processing stage that names a counter by IdCounterName and gives
 * an OutputMetadataId, with Worker fixed to WorkerName.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class IncrementCounterStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.IncrementCounterStage";

    public IncrementCounterStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }

    /// <summary>
    /// Both strings start null, and nothing here checks that they are set.
    /// </summary>
    public string OutputMetadataId { get; set; }
    public string IdCounterName { get; set; }

    public string Worker => WorkerName;

    public bool Enabled { get; set; }

    public string ShortName { get; set; }

    public string? Name { get; set; }

    public bool SkipOnFailure { get; set; }
}
