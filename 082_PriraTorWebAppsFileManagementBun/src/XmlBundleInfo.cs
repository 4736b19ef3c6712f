// Written for the build: the bundle info that archive bundles keep in "info.xml" (ArchiveInfo) and that
// XmlBundleInfoReader reads and writes. Its members are the ones ArchiveInfo reads and sets.
using PriraTor.WebApps.Bundle;
using NodaTime;

namespace PriraTor.WebApps.FileManagement.Bundle
{
    /// <summary>
    /// Plain, settable bundle info, as read from and written to XML.
    /// </summary>
    public class XmlBundleInfo : IBundleInfo
    {
        public string Name { get; set; }

        public Instant LastWrite { get; set; }

        public Instant Created { get; set; }

        public string Id { get; set; }

        public string CreatedBy { get; set; }

        public string CreatedByUser { get; set; }

        public string BundleVersion { get; set; }
    }
}
