/*
 * Metadata output item whose format is XML unless code in this assembly replaces it.
 */
using PriraTor.WebApps.Administration.Metadata.Formats;
using PriraTor.WebApps.Administration.Metadata.Formats.Xml;
using PriraTor.WebApps.Administration.Pages.Forms.Output;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms
{
    public class MetadataOutput : IMetadataOutputItem
    {
        public string Name { get; set; }

        public IMetadataFormat Format { get; internal set; } = new XmlMetadataFormat();
    }
}
