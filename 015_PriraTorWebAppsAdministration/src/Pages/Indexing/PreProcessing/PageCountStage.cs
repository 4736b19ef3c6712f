/*
 * Holds the settings of one pre-processing stage whose only own setting is OutputMetadataId, with
 * Worker fixed to WorkerName.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class PageCountStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.PageCountStage";

    public PageCountStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }

    /// <summary>
    /// Starts null until set.
    /// </summary>
    public string OutputMetadataId { get; set; }

    public string Worker => WorkerName;

    public bool Enabled { get; set; }

    public string ShortName { get; set; }

    public string? Name { get; set; }

    public bool SkipOnFailure { get; set; }
}
