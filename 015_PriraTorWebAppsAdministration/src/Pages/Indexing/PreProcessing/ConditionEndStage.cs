/*
 * Settings for a condition-end preprocessing stage that refers to another stage by the Guid in
 * ConditionStageId. Id comes from the constructor, and Worker always returns WorkerName.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class ConditionEndStage : IPreProcessorStage
{
    public ConditionEndStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }

	public const string WorkerName = "PriraTor.WebApps.ConditionEndStage";
    public string Worker => WorkerName;
    public bool Enabled { get; set; }
    public string? ShortName { get; set; }
    public string? Name { get; set; }
    public Guid ConditionStageId { get; set; }
    public bool SkipOnFailure { get; set; }
}
