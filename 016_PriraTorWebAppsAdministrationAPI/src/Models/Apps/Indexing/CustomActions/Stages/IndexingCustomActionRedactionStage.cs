/*
 * Settings for the "redaction" stage: an optional mask model, an optional source model and a
 * destination string, each null when absent from JSON.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages.Redaction.Mask;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages.Redaction.Source;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionRedactionStage : IndexingCustomActionStage
{
    public RedactionMask? Mask { get; set; }
    public RedactionSource? Source { get; set; }
    public string? Destination { get; set; }
}
