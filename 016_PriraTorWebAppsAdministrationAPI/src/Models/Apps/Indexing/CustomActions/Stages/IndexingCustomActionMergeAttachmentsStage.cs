/*
 * Settings for the "merge-attachments" stage: a list of per-attachment entries that starts empty.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionMergeAttachmentsStage : IndexingCustomActionStage
{
    public List<MergeAttachmentsAttachmentModel> Configs { get; set; } = new();
}

/// <summary>
/// Each entry names an attachment by type and nullable id, with enum append options and a
/// DeleteAttachment flag that defaults to false.
/// </summary>
public class MergeAttachmentsAttachmentModel
{
    public AttachmentType AttachmentType { get; set; }
    public string? AttachmentId { get; set; }
    public AppendOptions AppendOptions { get; set; }
    public bool DeleteAttachment { get; set; }
}
