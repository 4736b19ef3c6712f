/*
 * Settings for a page-deletion preprocessing stage that holds a list of DeletePageConfiguration
 * entries. Id is fixed by the constructor, and Worker always returns WorkerName.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.DeletePages;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class DeletePageStage : IPreProcessorStage
{
    /// <summary>
    /// Starts as an empty list, so callers can add entries without a null check.
    /// </summary>
    public List<DeletePageConfiguration> Configurations { get; set; } = new();

    public DeletePageStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }

	public const string WorkerName = "PriraTor.WebApps.DeletePage";
    public string Worker => WorkerName;
    public bool Enabled { get; set; }
    public string? ShortName { get; set; }
    public string? Name { get; set; }
    public bool SkipOnFailure { get; set; }
}
