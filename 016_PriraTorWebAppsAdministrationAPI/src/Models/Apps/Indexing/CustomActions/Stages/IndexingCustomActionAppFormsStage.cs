/*
 * Settings for the "app-forms" stage: an optional target page, a form id placeholder, a form
 * action with its comment, and a MapMetadata flag defaulting to false.
 */
using PriraTor.WebApps.Administration.API.Models.Pages;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionAppFormsStage : IndexingCustomActionStage
{
    public PageTargetModel? Page { get; set; }
    public string? FormIdPlaceholder { get; set; }

    public string? FormAction { get; set; }

    public string? FormActionComment { get; set; }
    public bool MapMetadata { get; set; }
}
