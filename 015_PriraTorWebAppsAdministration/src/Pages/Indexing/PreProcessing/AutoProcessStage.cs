/*
 * Holds the settings of one pre-processing stage whose Worker is always the fixed WorkerName text.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class AutoProcessStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.AutoProcess";

    public AutoProcessStage(Guid id)
    {
        // Id has a private setter and only this constructor sets it here, so callers must supply
        // it up front.
        Id= id;
    }

    public Guid Id { get; private set; }

    public Guid? ActionId { get; set; }

    public bool FailOnValidationIssue { get; set; }

    /// <summary>
    /// Null leaves the level unset, and nothing here checks its range.
    /// </summary>
    public decimal? MinimumConfidenceLevel { get; set; }

    public string Worker => WorkerName;

    public bool Enabled { get; set; }

    public string ShortName { get; set; }

    public string? Name { get; set; }

    public bool SkipOnFailure { get; set; }
}
