// Written for the build: not shipped; written from the file conversion stage and its runners, which use it.
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion;

/// <summary>
/// What a runner made: the attachments it produced and the metadata it read; both may be left unset.
/// </summary>
public class ConversionResult : IConversionResult
{
    public IEnumerable<IAttachment> Attachments { get; set; }

    public bool Success { get; set; }

    public IMetadataCollection Metadata { get; set; }
}
