namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms.OutputFiles;

/// <summary>
/// Sends the submission's attachments: all of them under one name, or the listed ones. TypeId
/// matches the stored AttachmentOutputItem and the case in OutputFileItemConverter.
/// </summary>
public sealed class AttachmentOutputFileItem : OutputFileItem
{
    public const string DefaultTypeId = "PriraTor.OutputItem.Attachment";
    public override string TypeId => DefaultTypeId;
    public bool AllAttachments { get; set; }
    public string? AllAttachmentsName { get; set; }
    public bool AllAttachmentsMetadata { get; set; }
    public AttachmentOutputFileItemConfiguration[] Attachments { get; set; } = [];
}

/// <summary>
/// One listed attachment of an attachment output item.
/// </summary>
public class AttachmentOutputFileItemConfiguration
{
    public string? AttachmentId { get; set; }
    public string? AttachmentName { get; set; }
    public bool AttachmentMetadata { get; set; }
}

/// <summary>
/// One listed artefact of an artefact output item.
/// </summary>
public class ArtefactOutputFileItemConfiguration
{
    public string? ArtefactId { get; set; }
    public string? ArtefactName { get; set; }
    public bool ArtefactMetadata { get; set; }
}

/// <summary>
/// Sends the submission's metadata as JSON under FileName.
/// </summary>
public sealed class MetadataJsonOutputFileItem : OutputFileItem
{
    public const string DefaultTypeId = "PriraTor.OutputItem.MetadataJson";
    public override string TypeId => DefaultTypeId;
    public string? FileName { get; set; }
}

/// <summary>
/// Sends the submission's metadata as CSV under FileName, one row per listed table row.
/// </summary>
public sealed class MetadataCsvOutputFileItem : OutputFileItem
{
    public const string DefaultTypeId = "PriraTor.OutputItem.MetadataCsv";
    public override string TypeId => DefaultTypeId;
    public string? FileName { get; set; }
    public List<PriraTor.WebApps.Administration.Pages.Shared.CsvMetadataTableRow> CsvMetadataTableRows { get; set; } = new();
}
