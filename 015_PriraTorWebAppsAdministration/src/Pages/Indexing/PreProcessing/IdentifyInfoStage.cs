/*
 * Settings for an identify-info preprocessing stage that wraps one IdentifyInfoConfiguration. Id
 * and Worker are get-only, so neither can change after construction, and Worker is fixed to
 * WorkerName.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class IdentifyInfoStage : IPreProcessorStage
{
    public IdentifyInfoStage(Guid id)
    {
        Id = id;
    }
    
    public Guid Id { get; }

	public const string WorkerName = "PriraTor.WebApps.IdentifyInfoStage";
    public string Worker { get; } = WorkerName;
    public bool Enabled { get; set; }
    public string? ShortName { get; set; }
    public string? Name { get; set; }
    public IdentifyInfoConfiguration Configuration { get; set; }
    public bool SkipOnFailure { get; set; }
}
