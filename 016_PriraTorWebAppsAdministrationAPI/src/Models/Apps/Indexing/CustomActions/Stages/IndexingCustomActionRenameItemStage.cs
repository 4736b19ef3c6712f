/*
 * Settings for the "rename-item" stage: the new name as a string.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionRenameItemStage : IndexingCustomActionStage
{
    public string? NewName { get; set; }
}
