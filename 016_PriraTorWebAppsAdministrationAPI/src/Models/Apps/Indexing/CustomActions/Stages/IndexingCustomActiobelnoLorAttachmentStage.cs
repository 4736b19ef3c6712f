/*
 * A stage registered under "generate-attachment" that holds one attachment generator
 * configuration.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages.Attachments;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActiobelnoLorAttachmentStage : IndexingCustomActionStage
{
    /// <summary>
    /// Declared non-null but initialized to null!, so it holds null until deserialization or a
    /// caller sets it.
    /// </summary>
    public AttachmentGeneratorConfiguration Configuration { get; set; } = null!;
}
