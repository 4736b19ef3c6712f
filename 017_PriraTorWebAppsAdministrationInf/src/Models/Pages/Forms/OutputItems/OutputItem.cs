using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;

/// <summary>
/// XmlSerializer only handles subclasses listed here, so each new output item type needs an
/// XmlInclude.
/// </summary>
[XmlInclude(typeof(ArtefactOutputItem))]
[XmlInclude(typeof(MetadataOutputItem))]
[XmlInclude (typeof(MetadataJsonOutputItem))]
[XmlInclude(typeof(BundleOutputItem))]
[XmlInclude(typeof(AttachmentOutputItem))]
[XmlInclude(typeof(MetadataCsvOutputItem))]
public abstract class OutputItem
{
    public abstract string TypeId { get; }
}

/// <summary>
/// Sends the submission's attachments: all of them under one name, or the listed ones.
/// </summary>
public class AttachmentOutputItem : OutputItem
{
    public const string Name = "PriraTor.OutputItem.Attachment";

    public override string TypeId => Name;

    public bool AllAttachments { get; set; }

    public string AllAttachmentsName { get; set; }

    public bool AllAttachmentsMetadata { get; set; }

    public List<PriraTor.WebApps.Administration.Pages.Forms.OutputItems.AttachmentOutputItemConfiguration> Attachments { get; set; } = new();
}

/// <summary>
/// Sends the submission's metadata as JSON under FileName.
/// </summary>
public class MetadataJsonOutputItem : OutputItem
{
    public const string Name = "PriraTor.OutputItem.MetadataJson";

    public override string TypeId => Name;

    public string FileName { get; set; }
}

/// <summary>
/// Sends the submission's metadata as CSV under FileName, one row per listed table row.
/// </summary>
public class MetadataCsvOutputItem : OutputItem
{
    public const string Name = "PriraTor.OutputItem.MetadataCsv";

    public override string TypeId => Name;

    public string FileName { get; set; }

    public List<PriraTor.WebApps.Administration.Pages.Shared.CsvMetadataTableRow> CsvMetadataTableRows { get; set; } = new();
}
