/*
 * Stage settings holding a list of per-attachment merge configurations, initialised empty so a
 * missing Configs property yields no entries.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class MergeAttachmentsProcessor : StageProcessor
{
    public const string ProcessorId = "mergeAttachments";
    public override string Id => ProcessorId;

    public List<MergeAttachmentsAttachmentModel> Configs { get; set; }  = new();
}
