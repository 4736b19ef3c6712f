/*
 * Metadata output item with a settable name, whose format defaults to a new XmlMetadataFormat per
 * instance and can be replaced only inside this assembly.
 */
using PriraTor.WebApps.Administration.Metadata.Formats;
using PriraTor.WebApps.Administration.Metadata.Formats.Xml;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.OutputItems
{
    public class MetadataOutput : IMetadataOutputItem
    {
        public string Name { get; set; }
        public IMetadataFormat Format { get; internal set; } = new XmlMetadataFormat();
    }
}
