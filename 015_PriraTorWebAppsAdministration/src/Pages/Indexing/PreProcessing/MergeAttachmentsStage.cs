/*
 * Settings for a merge-attachments preprocessing stage that holds a list of MergeAttachmentsConfig
 * entries. Id is fixed by the constructor, and Worker always returns WorkerName.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class MergeAttachmentsStage : IPreProcessorStage
{
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<MergeAttachmentsConfig> Configs { get; set; }= new();

    public MergeAttachmentsStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }

	public const string WorkerName = "PriraTor.WebApps.MergeAttachmentsStage";
    public string Worker => WorkerName;
    public bool Enabled { get; set; }
    public string? ShortName { get; set; }
    public string? Name { get; set; }
    public bool SkipOnFailure { get; set; }
}
