/*
 * Settings for the "note" stage: title, icon, message and priority as nullable strings, and a
 * Sticky flag that defaults to false.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionNoteStage : IndexingCustomActionStage
{
    public string? Title { get; set; }
    public string? Icon { get; set; }
    public string? Message { get; set; }
    public bool Sticky { get; set; }
    public string? Priority { get; set; }
}
