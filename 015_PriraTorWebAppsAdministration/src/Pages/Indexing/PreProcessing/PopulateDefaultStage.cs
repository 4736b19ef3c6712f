/*
 * Settings for a populate-default preprocessing stage: an AllFields flag and a Fields list of
 * names. Id comes from the constructor, and Worker always returns WorkerName.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class PopulateDefaultStage : IPreProcessorStage
{
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public List<string> Fields { get; set; } = new();
        
    public PopulateDefaultStage(Guid id)
    {
        Id = id;
    }

    public bool AllFields { get; set; }

    public Guid Id { get; private set; }
	public const string WorkerName = "PriraTor.WebApps.PopulateDefault";
    public string Worker => WorkerName;
    public bool Enabled { get; set; }
    public string? Name { get; set; }
    public string? ShortName { get; set; }
    public bool SkipOnFailure { get; set; }
}
