/*
 * Holds the settings of one pre-processing stage that wraps a SplitPreProcessorConfiguration,
 * which the using brings in, with Worker fixed to WorkerName.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
public class SplitStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.SplitStage";

    public SplitStage(Guid id)
    {
        Id = id;
    }

    /// <summary>
    /// Starts null, because the constructor does not create one.
    /// </summary>
    public SplitPreProcessorConfiguration SplitConfig { get; set; }

    public Guid Id { get; private set; }

    public string Worker => WorkerName;

    public bool Enabled { get; set; }

    public string ShortName { get; set; }

    public string? Name { get; set; }

    public bool SkipOnFailure { get; set; }
}
