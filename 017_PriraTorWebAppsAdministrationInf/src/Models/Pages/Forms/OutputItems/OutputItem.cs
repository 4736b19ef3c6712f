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
