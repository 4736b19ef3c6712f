/*
 * Holds the single stream that an archive bundle export configuration carries; it is set once in
 * the constructor and exposed unchanged through the read-only Output property.
 */
using System.IO;
using PriraTor.WebApps.Bundle.Exporter;

namespace PriraTor.WebApps.FileManagement.Bundle.Archive
{
    /// <summary>
    /// Archive Bundle implementation of IBundleExportConfiguration interface
    /// </summary>
    public class ArchiveBundleExportConfiguration : IBundleExportConfiguration
    {  
        public ArchiveBundleExportConfiguration(Stream output)
        {
            Output = output;
        }

        public Stream Output { get; }
    }
}
