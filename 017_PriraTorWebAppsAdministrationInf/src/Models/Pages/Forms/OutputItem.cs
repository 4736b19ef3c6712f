/*
 * Abstract base for output items; through a base-typed reference XmlSerializer handles only the
 * three subclasses listed in XmlInclude.
 */
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

[XmlInclude(typeof(ArtefactOutputItem))]
[XmlInclude(typeof(MetadataOutputItem))]
[XmlInclude(typeof(BundleOutputItem))]
public abstract class OutputItem
{
    public abstract string TypeId { get; }
}
