/*
 * Bundle export configuration that only holds an already open FileStream. It never disposes the
 * stream, so whoever opens it must also close it.
 */
using PriraTor.WebApps.Bundle.Exporter;
using PriraTor.WebApps.Bundle;
using System.IO;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    internal class IndexedBundleExporterConfiguration : IBundleExportConfiguration
    {
        public FileStream Fs { get; }

        public IndexedBundleExporterConfiguration(FileStream fs)
        {
            Fs = fs;
        }
    }
}
