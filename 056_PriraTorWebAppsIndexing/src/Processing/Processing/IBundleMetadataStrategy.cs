/*
 * Writes a bundle's metadata into a stream, with an optional file name override.
 */
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
    public interface IBundleMetadataStrategy
    {
        void Write(IBundle file, Stream fs, string filenameOverride = null);
    }
}
