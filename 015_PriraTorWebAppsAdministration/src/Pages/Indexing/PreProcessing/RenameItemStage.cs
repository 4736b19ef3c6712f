/*
 * Holds the settings of one pre-processing stage whose only own setting is the NewName text, with
 * Worker fixed to WorkerName.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class RenameItemStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.RenameItemStage";

    public RenameItemStage(Guid id)
    {
        Id = id;
    }

    /// <summary>
    /// Starts null, and nothing here checks it.
    /// </summary>
    public string NewName { get; set; }

    public Guid Id { get; private set; }

    public string Worker => WorkerName;

    public bool Enabled { get; set; }

    public string ShortName { get; set; }

    public string? Name { get; set; }

    public bool SkipOnFailure { get; set; }
}
