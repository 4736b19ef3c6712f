/*
 * Settings for a condition preprocessing stage: an array of ConditionCheck entries, a
 * ConditionOperator string, and Cascade and FailIfConditionImpossible flags. Id is fixed by the
 * constructor, and Worker always returns WorkerName.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.PostProcessing;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class ConditionStage : IPreProcessorStage
{
    public ConditionStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }

	public const string WorkerName = "PriraTor.WebApps.ConditionStage";
    public string Worker => WorkerName;
    public bool Enabled { get; set; }
    public string? ShortName { get; set; }
    public string? Name { get; set; }
    public bool Cascade { get; set; }
    public string? ConditionOperator { get; set; }
    public bool FailIfConditionImpossible { get; set; }
    /// <summary>
    /// Not initialized, so it stays null until assigned.
    /// </summary>
    public ConditionCheck[] Conditions { get; set; }
    public bool SkipOnFailure { get; set; }
}
