/*
 * Outcome of a file conversion: a success flag, the produced attachments and a metadata
 * collection.
 */
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion
{
    public interface IConversionResult
    {
        IEnumerable<IAttachment> Attachments { get; }

        bool Success { get; }

        IMetadataCollection Metadata { get; }
    }
}
